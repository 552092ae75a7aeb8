/*
 * Exception for failed service calls that carries a string code. The two-argument constructor sets
 * the code to "error500", and the parameterless one leaves it null.
 */
using System;

namespace ixvatro.client.domain.service
{
    [Serializable]
    public class RestException: Exception
    {
        public string Code {get; set;}

        public RestException() : base() { }

        public RestException(string message, Exception inner) : base(message, inner) {
            this.Code = "error500";
        }

        public RestException(string message, string errorCode, Exception inner) : base(message, inner)
        {
            this.Code = errorCode;
        }
    }
}
