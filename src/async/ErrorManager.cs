using System;
using System.Collections.Generic;

namespace ni.@async
{
    /// <summary>
    /// Collects the exceptions that jobs and handlers catch, so they are logged and counted (the
    /// debug overlay shows the count) instead of being lost.
    /// </summary>
    public class ErrorManager
    {
        private List<Exception> myExceptions = new List<Exception>();

        public void registerException(Exception exception)
        {
            myExceptions.Add(exception);
            UnityEngine.Debug.LogError(exception.GetType() + ": " + exception.Message + "\n" + exception.StackTrace);
        }

        public List<Exception> getAllExceptions()
        {
            return myExceptions;
        }
    }
}
