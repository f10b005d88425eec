/*
 * Keeps at most one job per name on either the gameplay processor or the async processor. queueJob
 * cancels any job already held under that name before queueing the new one. Entries leave the map
 * only through cancelJob, so hasJob stays true after a one-shot job has run.
 */
using System.Collections.Generic;

namespace ni.@async
{
    public class JobGroup
    {
        JobProcessor myJobProcessor;
        Dictionary<string, FunctionJob> myJobs = new Dictionary<string, FunctionJob>();

        /// <summary>
        /// Create JobGroup
        /// </summary>
        /// <param name="isGameplayJobs">true - to create Gameplay jobs processor; false - to asynchronous jobs processor </param>
        public JobGroup(bool isGameplayJobs)
        {
            if (isGameplayJobs)
            {
                myJobProcessor = Core.gameplayProcessor;
            }
            else
            {
                myJobProcessor = Core.jobProcessor;
            }
        }

        public FunctionJob queueJob(int timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
        {
            cancelJob(jobName);

            FunctionJob newJob = myJobProcessor.queueJob(timeInMilliSeconds, job, jobName, repeatable, repeatCount);

            myJobs[jobName] = newJob;

            return newJob;
        }

        public bool hasJob(string jobName)
        {
            return myJobs.ContainsKey(jobName);
        }

        public void cancelJob(string jobName)
        {
            FunctionJob functionJob;
            myJobs.TryGetValue(jobName, out functionJob);

            if (functionJob != null)
            {
                myJobs.Remove(jobName);
                myJobProcessor.cancelJob(functionJob);
            }
        }

        public void cancelAllJobs()
        {
            // Keys are copied first because cancelJob removes entries from the dictionary being
            // walked.
            List<string> jobNames = new List<string>(myJobs.Keys);

            for (int jobIndex = 0; jobIndex < jobNames.Count; jobIndex++)
            {
                cancelJob(jobNames[jobIndex]);
            }
        }
    }
}
