/*
 * Runs delayed and repeating jobs on one background thread. Callers never touch the time-ordered
 * tree directly: queueJob and cancelJob append an operation to a linked list under its own lock
 * and then signal the thread. Each pass, holding the tree lock, runs every job whose execution
 * time has come, applies the pending operations in order, then waits until the earliest job is due
 * or a new signal arrives. Nothing runs until start is called, and stop only ends the loop between
 * passes.
 */
using System;
using System.Threading;
using ni.algo.tree;

namespace ni.@async
{
    /// <summary>
    /// Node of the pending-operation list; myIsCancel marks a removal of myJob rather than an
    /// insertion.
    /// </summary>
    class JobOperation<TJob>
    {
        public TJob myJob;
        public bool myIsCancel;
        public JobOperation<TJob> myNext;

        public JobOperation(TJob job, bool isCancel, JobOperation<TJob> next)
        {
            myJob = job;
            myIsCancel = isCancel;
            myNext = next;
        }
    }

    public class AsyncProcessor
    {
        /// <summary>
        /// Jobs ordered by FunctionJob.CompareTo, so the minimum node is the next due job; it is
        /// changed only under myJobsQueueLock.
        /// </summary>
        private RedBlackTree myJobsQueue = new RedBlackTree();
        private ReentrantLock myJobsQueueLock = new ReentrantLock();

        private Thread myProcessorThread;

        private ReentrantLock myQueueOperationsLock = new ReentrantLock();
        /// <summary>
        /// Head and tail of the operations queued since the last pass; guarded by
        /// myQueueOperationsLock and emptied by ThreadFunction.
        /// </summary>
        private JobOperation<FunctionJob> myQueueOperations;
        private JobOperation<FunctionJob> myQueueOperationsTail;

        private ExceptionHandler myExceptionHandler;

        private volatile bool myIsStopped;

        /// <summary>
        /// Ids cancelled within the current batch of operations, so that a later insert of the same
        /// job in that batch is dropped.
        /// </summary>
        private System.Collections.Generic.HashSet<int> myDeletedJobs = new System.Collections.Generic.HashSet<int>();

        public AsyncProcessor(ExceptionHandler exceptionHandler = null)
        {
            // A background thread does not keep the process alive; it does not run until start is
            // called.
            myProcessorThread = new Thread(ProcessorThread);
            myProcessorThread.IsBackground = true;
            log.i("blue", "core", "AsyncProcessor is up");

            if (exceptionHandler == null)
            {
                myExceptionHandler = exc =>
                {
                    UnityEngine.Debug.LogError("Exception = " + exc.Message + "\n");
                    UnityEngine.Debug.LogError("stackTrace = " + exc.StackTrace + "\n");
                    UnityEngine.Debug.LogError("type = " + exc.GetType() + "\n");
                };
            }
            else
            {
                myExceptionHandler = exceptionHandler;
            }
        }

        public void start()
        {
            myProcessorThread.Start();
        }

        /// <summary>
        /// The flag is read only before each ThreadFunction call, so a pass that is already waiting
        /// finishes its wait first.
        /// </summary>
        public void stop()
        {
            myIsStopped = true;
        }

        /**
         * Add job in the queue.
         *
         * @param timeInMilliSeconds - delay to execute the job
         * @param job - the job
         * @throws ArgumentNullException - if job name is null or empty
         */
        public FunctionJob queueJob(long timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
        {
            if (jobName == null || jobName.Length == 0)
            {
                throw new ArgumentNullException("Please, specify job name");
            }

            FunctionJob functionJob = null;

            // A repeating job reuses the initial delay as its period, so repeatable with a delay
            // of 0 does not repeat; repeatCount takes effect only when the period is not 0.
            long repeatIn = repeatable ? timeInMilliSeconds : 0;

            functionJob = new FunctionJob(job, jobName, repeatIn, repeatCount);
            queueFunctionJob(timeInMilliSeconds, functionJob);

            return functionJob;
        }

        /**
         * Cancels the Job. If the job is enqueued it will not be executed.
         *
         * @param job - the job to be canceled
         */
        public void cancelJob(FunctionJob functionJob)
        {
            if (functionJob == null)
            {
                return;
            }

            // Each pass runs due jobs before applying operations, so a job that is already due
            // when this is called can still run once.
            queueOperation(functionJob, true);
        }

        /**
         * Sets the exception handler to be called when a job fails with exception
         */
        public void setExceptionHandler(ExceptionHandler exceptionHandler)
        {
            if (exceptionHandler != null)
            {
                myExceptionHandler = exceptionHandler;
            }
        }

        /**
         * Cancels all jobs that are on the queue but are not executed yet
         */
        public void cancelAllJobs()
        {
            // Pending operations and scheduled jobs are both discarded, each under its own lock.
            try
            {
                myQueueOperationsLock._lock();
                myQueueOperations = null;
                myQueueOperationsTail = null;
            }
            finally
            {
                myQueueOperationsLock._unlock();
            }

            try
            {
                myJobsQueueLock._lock();
                myJobsQueue.Clear();
            }
            finally
            {
                myJobsQueueLock._unlock();
            }
        }

        public int jobsCount()
        {
            return myJobsQueue.Count;
        }

        /// <summary>
        /// Appends in call order, and the thread replays operations in that same order; the tree
        /// lock is then taken only to wake the waiting thread.
        /// </summary>
        private void queueOperation(FunctionJob functionJob, bool isCancel)
        {
            try
            {
                myQueueOperationsLock._lock();

                if (myQueueOperations == null)
                {
                    myQueueOperations = new JobOperation<FunctionJob>(null, false, null);
                    myQueueOperationsTail = myQueueOperations;
                }
                else
                {
                    JobOperation<FunctionJob> newTail = new JobOperation<FunctionJob>(null, false, null);
                    myQueueOperationsTail.myNext = newTail;
                    myQueueOperationsTail = newTail;
                }

                myQueueOperationsTail.myJob = functionJob;
                myQueueOperationsTail.myIsCancel = isCancel;
            }
            finally
            {
                myQueueOperationsLock._unlock();
            }

            try
            {
                myJobsQueueLock._lock();
                myJobsQueueLock.signalAll();
            }
            finally
            {
                myJobsQueueLock._unlock();
            }
        }

        private void ProcessorThread()
        {
            while (myProcessorThread.IsAlive && !myIsStopped)
            {
                ThreadFunction();
            }
        }

        protected void ThreadFunction()
        {
            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds; this single
            // timestamp serves the whole pass.
            long time = DateTime.Now.Ticks / 10000;

            try
            {
                myJobsQueueLock._lock();

                // Due jobs are taken from the minimum one at a time and removed before they run;
                // the first job not yet due ends the loop.
                RBNode node = myJobsQueue.GetMinimumNode();

                while (node != null)
                {
                    FunctionJob nextJob = (FunctionJob)node.Key;

                    if (nextJob.myExecutionTime <= time)
                    {
                        myJobsQueue.RB_Delete(node);

                        // Repeats are requeued before the job executes, so a job that throws still
                        // repeats. A repeatCount of 0 repeats without end; otherwise it is
                        // decremented per run, so repeatCount 3 gives three runs (3→2 and 2→1
                        // requeue, 1→0 stops).
                        if (nextJob.myRepeatIn != 0)
                        {
                            if (nextJob.myRepeatCount == 0)
                            {
                                // The requeue passes through the operation list and is applied
                                // later in this same pass, with the next run set to this pass's
                                // timestamp plus the period.
                                queueFunctionJob(nextJob.myRepeatIn, nextJob);
                            }
                            else
                            {
                                nextJob.myRepeatCount--;
                                if (nextJob.myRepeatCount > 0)
                                {
                                    queueFunctionJob(nextJob.myRepeatIn, nextJob);
                                }
                            }
                        }

                        try
                        {
                            // Jobs run while myJobsQueueLock is held; an exception goes to
                            // myExceptionHandler and the loop moves on to the next due job.
                            nextJob.execute();
                        }
                        catch (Exception exc)
                        {
                            myExceptionHandler(exc);
                        }
                    }
                    else
                    {
                        break;
                    }

                    node = myJobsQueue.GetMinimumNode();
                }

                try
                {
                    myQueueOperationsLock._lock();

                    // Operations replay in order. A cancel removes the job and records its id, so
                    // a cancel followed by an insert in one batch leaves the job out, while an
                    // insert followed by a cancel adds it and then removes it.
                    if (myQueueOperations != null)
                    {
                        myDeletedJobs.Clear();

                        for (JobOperation<FunctionJob> operation = myQueueOperations; operation != null; operation = operation.myNext)
                        {
                            FunctionJob job = operation.myJob;

                            if (operation.myIsCancel)
                            {
                                myJobsQueue.RB_Delete(job);
                                myDeletedJobs.Add(job._id);
                            }
                            else
                            {
                                if (!myDeletedJobs.Contains(job._id))
                                {
                                    // The delay counts from this pass's timestamp, not from the
                                    // moment queueJob was called.
                                    job.myStartTime = time;
                                    job.myExecutionTime = time + job.myInTime;
                                    myJobsQueue.RB_Insert(job);
                                }
                            }
                        }

                        // Setting the head to null empties the list; the next queueOperation
                        // starts a new head and resets the tail.
                        myQueueOperations = null;
                    }
                }
                finally
                {
                    myQueueOperationsLock._unlock();
                }

                // With nothing scheduled, the thread waits for a signal from queueOperation;
                // otherwise it waits until the earliest job is due, measured from the pass
                // timestamp, and skips waiting when that time has already passed.
                if (myJobsQueue.Count == 0)
                {
                    myJobsQueueLock.@await();
                }
                else
                {
                    node = myJobsQueue.GetMinimumNode();
                    int waitTime = (int)(((FunctionJob)node.Key).myExecutionTime - time);
                    if (waitTime > 0)
                    {
                        myJobsQueueLock.awaitMilliseconds(waitTime);
                    }
                }
            }
            finally
            {
                myJobsQueueLock._unlock();
            }
        }

        /// <summary>
        /// Records the delay on the job and queues an insert; the execution time is fixed only when
        /// the thread applies that insert.
        /// </summary>
        private FunctionJob queueFunctionJob(long timeInMillisec, FunctionJob functionJob)
        {
            functionJob.myGeneration++;
            functionJob.myInTime = timeInMillisec;
            queueOperation(functionJob, false);
            return functionJob;
        }
    }
}
