/*
 * Exception for a failed service call, whose message can carry the URL that was called.
 */
using System;

namespace ixvatro.client.domain.service
{
    [Serializable]
    public class ServiceException : Exception
    {
        public ServiceException()
        {
        }

        /// <summary>
        /// The message is a fixed prefix followed by url, and inner keeps the original failure.
        /// </summary>
        public ServiceException(string url, Exception inner)
            : base("Call service fail！ url：" + url, inner)
        {
        }
    }
}
