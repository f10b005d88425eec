/*
 * Scheduled job record for AsyncProcessor, holding the delegate, name, repeat settings and the
 * timing fields the processor fills in. CompareTo orders jobs by execution time and then by a
 * unique _id, so two jobs compare equal only when they are the same instance.
 */
using System;

namespace ni.@async
{
    public class FunctionJob : IComparable
    {
        private JobDelegate myJob;

        internal string myJobName;

        // repeatIn - repeated infinitely each after specified period in milliseconds
        // repeatCount = 0 => repeat infinitely
        internal long myRepeatIn;
        internal int myRepeatCount;

        internal int myGeneration;
        internal long myStartTime;
        internal long myInTime;
        internal long myExecutionTime;
        internal long myRemainingTime;
        internal bool mySuspended;

        public string name => myJobName;

        /// <summary>
        /// Ids come from a static counter at construction, so a later-created job sorts after an
        /// earlier one with the same execution time.
        /// </summary>
        public int _id = _lastId++;
		
	    private static int _lastId = 0;

        public FunctionJob(JobDelegate job, string jobName, long repeatIn = 0, int repeatCount = 0)
        {
            myJob = job;
            myJobName = jobName;
            myRepeatIn = repeatIn;
            myRepeatCount = repeatCount;
        }

        /// <summary>
        /// Logs the job name and rethrows, leaving AsyncProcessor to pass the exception to its
        /// handler.
        /// </summary>
        public void execute()
        {
            try
            {
                myJob();
            }
            catch (Exception exc)
            {
                UnityEngine.Debug.LogError("There was exception in FunctionJob: " + myJobName);
                throw;
            }
        }
		
		public int CompareTo(Object obj)
        {
            if (this == obj)
            {
                return 0;
            }

            FunctionJob p = (FunctionJob)obj;

            int compareResult;

            if (myExecutionTime < p.myExecutionTime)
            {
                compareResult = -1;
            }
            else if (myExecutionTime == p.myExecutionTime)
            {
                compareResult = _id.CompareTo(p._id);
            }
            else
            {
                compareResult = 1;
            }

            return compareResult;
        }
    }
}
