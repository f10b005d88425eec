/*
 * Exception type for an operation called in the wrong state; its constructors only pass message
 * and inner exception to SystemException.
 */
using System;


namespace ni.exceptions
{
    public class IllegalStateException : SystemException
    {
        public IllegalStateException(string message) : base(message)
        {
        }

        public IllegalStateException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public IllegalStateException() : base()
        {
        }
    }
}
