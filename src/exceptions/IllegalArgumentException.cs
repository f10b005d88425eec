/*
 * Exception type for a rejected argument, such as a null component passed to
 * ComponentPools.dispose; it only forwards the base constructors.
 */
using System;


namespace ni.exceptions
{
    public class IllegalArgumentException : SystemException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }

        public IllegalArgumentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public IllegalArgumentException() : base()
        {
        }
    }
}
