using System;
using System.Collections.Generic;
using ni.time;

namespace ni.@async
{
    /// <summary>
    /// Runs delayed and repeating jobs on the main thread, from _tick once a frame, ordered by due
    /// time. Time is TimeManager's, in milliseconds: the gameplay processor follows gameplay time
    /// and does nothing while the game is paused; the other follows real time. A job queued during a
    /// tick runs on a later tick, even with no delay.
    /// </summary>
    public class JobProcessor
    {
        private bool myIsGameplay;
        private ExceptionHandler myExceptionHandler;

        private SortedSet<FunctionJob> myJobs = new SortedSet<FunctionJob>();
        private List<FunctionJob> myDueJobs = new List<FunctionJob>();
        private List<FrameListener> myFramesListeners = new List<FrameListener>();

        public JobProcessor(bool isGameplay, ExceptionHandler exceptionHandler)
        {
            myIsGameplay = isGameplay;
            myExceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// A repeatable job runs every timeInMilliSeconds: repeatCount times in all, or forever when
        /// repeatCount is 0. A repeatable job with no delay runs once.
        /// </summary>
        public FunctionJob queueJob(long timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
        {
            FunctionJob functionJob = new FunctionJob(job, jobName, repeatable ? timeInMilliSeconds : 0, repeatCount);
            queueFunctionJob(timeInMilliSeconds, functionJob);
            return functionJob;
        }

        /// <summary>
        /// Runs the job once, after a delay drawn from minMilliSeconds to maxMilliSeconds, both
        /// included.
        /// </summary>
        public FunctionJob randomQueueJob(int minMilliSeconds, int maxMilliSeconds, JobDelegate job, string jobName)
        {
            return queueJob(UnityEngine.Random.Range(minMilliSeconds, maxMilliSeconds + 1), job, jobName);
        }

        /// <summary>
        /// The job will not run. Null, a job already run or cancelled, and a job of another
        /// processor are ignored. The time the job had left is kept for resumeJob.
        /// </summary>
        public void cancelJob(FunctionJob functionJob)
        {
            if (functionJob == null)
            {
                return;
            }
            if (myJobs.Remove(functionJob) || myDueJobs.Remove(functionJob))
            {
                functionJob.myRemainingTime = Math.Max(0, functionJob.myExecutionTime - now());
                functionJob.mySuspended = true;
            }
        }

        /// <summary>
        /// Queues a job cancelled on this processor again, with the time it had left when it was
        /// cancelled. Other jobs are ignored.
        /// </summary>
        public void resumeJob(FunctionJob functionJob)
        {
            if (functionJob != null && functionJob.mySuspended)
            {
                queueFunctionJob(functionJob.myRemainingTime, functionJob);
            }
        }

        public void cancelAllJobs()
        {
            myJobs.Clear();
            myDueJobs.Clear();
        }

        public int jobsCount()
        {
            return myJobs.Count;
        }

        public List<FunctionJob> __getJobsAsList__for_diagnostic_only()
        {
            return new List<FunctionJob>(myJobs);
        }

        /// <summary>
        /// The listener is called each tick with the frame's time in seconds.
        /// </summary>
        public void addFramesListener(FrameListener listener)
        {
            myFramesListeners.Add(listener);
        }

        public void removeFramesListener(FrameListener listener)
        {
            myFramesListeners.Remove(listener);
        }

        public int getObjectsInUpdaterCount()
        {
            return myFramesListeners.Count;
        }

        /// <summary>
        /// No object of the program registers for the fixed step, so there is nothing to run or
        /// count.
        /// </summary>
        public void _processObjectsFixedUpdater()
        {
        }

        public int getObjectsInFixedUpdaterCount()
        {
            return 0;
        }

        /// <summary>
        /// Runs the jobs due by now, in order of due time, then the frame listeners. A repeating job
        /// is queued again before it runs, so it can cancel its own next run and a failing run does
        /// not stop it. Exceptions go to the exception handler.
        /// </summary>
        public void _tick()
        {
            if (myIsGameplay && TimeManager.isPaused)
            {
                return;
            }

            long time = now();
            while (myJobs.Count > 0 && myJobs.Min.myExecutionTime <= time)
            {
                FunctionJob job = myJobs.Min;
                myJobs.Remove(job);
                myDueJobs.Add(job);
            }

            // A job may cancel jobs still waiting in this list.
            while (myDueJobs.Count > 0)
            {
                FunctionJob job = myDueJobs[0];
                myDueJobs.RemoveAt(0);

                if (job.myRepeatIn != 0)
                {
                    if (job.myRepeatCount == 0)
                    {
                        queueFunctionJob(job.myRepeatIn, job);
                    }
                    else
                    {
                        job.myRepeatCount--;
                        if (job.myRepeatCount > 0)
                        {
                            queueFunctionJob(job.myRepeatIn, job);
                        }
                    }
                }

                try
                {
                    job.execute();
                }
                catch (Exception exc)
                {
                    myExceptionHandler(exc);
                }
            }

            if (myFramesListeners.Count > 0)
            {
                float elapsed = TimeManager.getDeltaTime(myIsGameplay);
                // A copy, because a listener may add or remove listeners.
                FrameListener[] listeners = myFramesListeners.ToArray();
                for (int i = 0; i < listeners.Length; i++)
                {
                    try
                    {
                        listeners[i](elapsed);
                    }
                    catch (Exception exc)
                    {
                        myExceptionHandler(exc);
                    }
                }
            }
        }

        private long now()
        {
            return (long)(TimeManager.getRealtimeSinceStartup(myIsGameplay) * 1000);
        }

        private void queueFunctionJob(long timeInMilliSeconds, FunctionJob functionJob)
        {
            long time = now();
            functionJob.myGeneration++;
            functionJob.mySuspended = false;
            functionJob.myInTime = timeInMilliSeconds;
            functionJob.myStartTime = time;
            functionJob.myExecutionTime = time + timeInMilliSeconds;
            myJobs.Add(functionJob);
        }
    }
}
