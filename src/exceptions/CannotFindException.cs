/*
 * Exception type for a lookup that found nothing; its constructors only pass the message and inner
 * exception to SystemException.
 */
using System;

namespace ni.exceptions
{
    public class CannotFindException : SystemException
    {
        public CannotFindException(string message) : base(message)
        {
        }

        public CannotFindException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CannotFindException() : base()
        {
        }
    }
}
