/*
 * Exception type carrying only a message, marked serializable.
 */
using System;

namespace ixvatro.synclient.component
{
    [Serializable]
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }
    }
}
