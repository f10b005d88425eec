/*
 * Job builds a promise-like chain: a body functor settles through accept or reject callbacks, then
 * perform and _catch steps run in the order they were added. JobExecutor drives the chain through
 * continuation callbacks: each iteration either runs the current job's body or asks runStep for
 * the next step, and every result or error flows back into iteration. A perform step that returns
 * a Job pushes it as a nested job, whose completion or leftover error hands control back to the
 * enclosing job. When the stack empties, the done or unhandled-error callback receives the last
 * result or error.
 */
using System;
using System.Collections.Generic;
using ni.time;

namespace ni.@async
{
    /// <summary>
    /// One chain step; a catcher runs only when there is an error and returns whether it handled
    /// it.
    /// </summary>
    class JobStep
    {
        JobCallback myCallback;
        bool myIsCatcher;

        public JobStep(JobCallback callback, bool isCatcher)
        {
            myCallback = callback;
            myIsCatcher = isCatcher;
        }

        public bool isCatcher()
        {
            return myIsCatcher;
        }

        /// <summary>
        /// An exception thrown by a catcher is logged and turned into false, so runStep treats the
        /// error as unhandled and moves on to the next catcher.
        /// </summary>
        public Object run(Object value, JobBlackboard blackboard)
        {
            if (myIsCatcher)
            {
                try
                {
                    return myCallback(value, blackboard);
                }
                catch (Exception exc)
                {
                    UnityEngine.Debug.LogError(exc.ToString());
                    return false; // rethrow it down
                }
            }

            return myCallback(value, blackboard);
        }
    }

    public class Job
    {
        string myName;
        List<JobStep> mySteps = new List<JobStep>();

        internal JobFunctor myFunctor;

        /// <summary>
        /// Index of the next step to consider; it only ever increases, so each step is considered
        /// once.
        /// </summary>
        int myCurrentStep;
        TimeWatcher mySlowStepReporter = new TimeWatcher("SlowStep");

        internal JobBlackboard myBlackboard = new JobBlackboard();

        public Job(JobFunctor functor, string name)
        {
            myName = name;
            myFunctor = functor;
        }

        public JobBlackboard getBlackboard()
        {
            return myBlackboard;
        }


        /// <summary>
        /// Each call handles at most one step and then reports through exactly one callback. With
        /// an error, it skips perform steps until a catcher returns true; without one, it skips
        /// catchers and runs the next perform step. When no suitable step remains, lastStep is
        /// called.
        /// </summary>
        public void runStep(object result, object error, Callback errorRecovered, 
            Callback errorOccurred, Callback performCompleted, Callback lastStep)
        {
            if (error != null)
            {
                int totalSteps = mySteps.Count;
                while (myCurrentStep < totalSteps)
                {
                    JobStep step = mySteps[myCurrentStep];
                    if (step.isCatcher())
                    {
                        bool handled = (bool)step.run(error, myBlackboard);
                        if (handled)
                        {
                            // The catcher is passed before recovering, so the chain resumes at the
                            // step after it.
                            myCurrentStep++;
                            errorRecovered();
                            return;
                        }
                    }

                    myCurrentStep++;
                }
            }
            else
            {
                int totalSteps = mySteps.Count;
                while (myCurrentStep < totalSteps)
                {
                    JobStep step = mySteps[myCurrentStep];
                    if (!step.isCatcher())
                    {
                        // The index advances before the step runs, because the callbacks below
                        // re-enter iteration and continue from it.
                        myCurrentStep++;

                        mySlowStepReporter.start();

                        // execute
                        object res = null;
                        bool failed = false;
                        try
                        {
                            res = step.run(result, myBlackboard);
                        }
                        catch (Exception exc)
                        {
                            UnityEngine.Debug.LogError(exc);
                            failed = true;
                            errorOccurred(exc);
                        }

                        if (!failed)
                        {
                            performCompleted(res);
                        }

                        // When iteration runs inline, performCompleted and errorOccurred continue
                        // the chain before returning, so the time checked here can include later
                        // steps as well.
                        if (mySlowStepReporter.check() > 0.1)
                        {
                            mySlowStepReporter.stopAndLog(myName);
                        }

                        return;
                    }

                    myCurrentStep++;
                }
            }

            lastStep();
        }

        /// <summary>
        /// _catch and perform both append a step and return this so that calls can be chained.
        /// </summary>
        public Job _catch(JobCallback fail)
        {
            JobStep jobStep = new JobStep(fail, true);
            mySteps.Add(jobStep);
            return this;
        }

        public Job perform(JobCallback accept)
        {
            JobStep jobStep = new JobStep(accept, false);
            mySteps.Add(jobStep);
            return this;
        }

        /// <summary>
        /// Starts the chain at once on a new executor; timeQuoteInMilliseconds limits how long
        /// inline iterations may run before the rest is moved to Core.jobProcessor.
        /// </summary>
        public void complete(JobCallback doneCallback, JobCallback unhandledErrorCallback, 
            float timeQuoteInMilliseconds = float.PositiveInfinity)
        {
            JobExecutor executor = new JobExecutor(doneCallback, unhandledErrorCallback, timeQuoteInMilliseconds);
            executor.execute(this);
        }
    }

    class JobExecutor
    {
        /// <summary>
        /// Error and result carried between steps; a non-null error sends runStep down the catcher
        /// path.
        /// </summary>
        object myError;
        object myResult;
        Job myCurrentJob;
        Stack<Job> myJobStack = new Stack<Job>();

        JobBlackboard myBlackboard;

        JobCallback myDoneCallback;
        JobCallback myUnhandledErrorCallback;

        /// <summary>
        /// Depth of nested iteration calls on the current stack; the watcher restarts only when
        /// this is 0.
        /// </summary>
        int myLockCounter;

        /// <summary>
        /// True while the current job's body has yet to run; pushJob sets it and executeJobBody
        /// clears it.
        /// </summary>
        bool myRunJobBody = true;

        /// <summary>
        /// Set once the body has called accept or reject, so that a body failure can be told apart
        /// from an exception thrown later in the chain.
        /// </summary>
        bool myJobBodySettled;

        TimeWatcher myWatcher = new TimeWatcher("JobTimeWatcher");
        float myTimeQuoteInMilliseconds = float.PositiveInfinity;

        public JobExecutor(JobCallback doneCallback, JobCallback unhandledErrorCallback, 
            float timeQuoteInMilliseconds = float.PositiveInfinity)
        {
            myDoneCallback = doneCallback;
            myUnhandledErrorCallback = unhandledErrorCallback;
            myTimeQuoteInMilliseconds = timeQuoteInMilliseconds;
        }

        void setError(object error)
        {
            myError = error;
        }

        void clearError()
        {
            myError = null;
        }

        void acceptJobBody(object result)
        {
            myJobBodySettled = true;
            myResult = result;
            iteration();
        }

        void rejectJobBody(object error)
        {
            myJobBodySettled = true;
            setError(error);
            iteration();
        }

        /// <summary>
        /// _accept and _reject match the JobCallback signature so they can be handed to the body
        /// functor.
        /// </summary>
        object _accept(object result, JobBlackboard blackboard)
        {
            acceptJobBody(result);

            return null;
        }

        object _reject(object result, JobBlackboard blackboard)
        {
            rejectJobBody(result);

            return null;
        }

        /// <summary>
        /// The flag is cleared before the body is called, so the next iteration runs steps. An
        /// exception before the body settles rejects it. One thrown after settling came from the
        /// chain continued inside accept or reject, so it is rethrown rather than treated as a
        /// second settlement.
        /// </summary>
        void executeJobBody()
        {
            try
            {
                myRunJobBody = false;
                myJobBodySettled = false;

                myCurrentJob.myFunctor(_accept, _reject);

            }
            catch (Exception exc)
            {
                if (myJobBodySettled)
                {
                    throw;
                }

                UnityEngine.Debug.LogError(exc);
                rejectJobBody(exc);
            }
        }

        void _errorRecovered(object value = null)
        {
            clearError();
            iteration();
        }

        void _errorOccurred(object error)
        {
            setError(error);
            iteration();
        }

        /// <summary>
        /// A returned Job, matched by exact type, becomes a nested job whose body runs next. Any
        /// other non-null value replaces the result passed on, and null keeps the previous result,
        /// so a step returning null passes its input forward.
        /// </summary>
        void _performCompleted(object result)
        {
            if (result != null && result.GetType() == typeof(Job))
            {
                pushJob((Job)result);
            }
            else if (result != null)
            {
                myResult = result;
            }

            iteration();
        }

        /// <summary>
        /// Pop first returns the job that just ran out of steps, since it is still on top. The
        /// follow-up iteration finds no steps left on it and calls _lastStep again, which pops the
        /// enclosing job and resumes it, carrying any error outward to its catchers. Once the stack
        /// is empty, the error or result goes to the matching callback, if one is set.
        /// </summary>
        void _lastStep(object result)
        {
            popJob();

            if (myCurrentJob != null)
            {
                iteration();
            }
            else if (myError != null && myUnhandledErrorCallback != null)
            {
                myUnhandledErrorCallback(myError, myBlackboard);
            }
            else if (myError == null && myDoneCallback != null)
            {
                myDoneCallback(myResult, myBlackboard);
            }
        }

        void runJobStep()
        {
            myCurrentJob.runStep(myResult, myError,
                _errorRecovered, _errorOccurred, _performCompleted, _lastStep);
        }

        void pushJob(Job job)
        {
            if (myCurrentJob == null)
            {
                job.getBlackboard().setParent(myBlackboard);
            }
            else
            {
                // A nested job's board gets the current job's board as its parent.
                job.getBlackboard().setParent(myCurrentJob.getBlackboard());
            }

            myJobStack.Push(job);
            myCurrentJob = job;

            myRunJobBody = true;
        }

        void popJob()
        {
            if (myJobStack.Count > 0)
            {
                myCurrentJob = myJobStack.Pop();
            }
            else
            {
                myCurrentJob = null;
            }
        }

        void _iteration()
        {
            if (myRunJobBody)
            {
                executeJobBody();
            }
            else
            {
                runJobStep();
            }
        }

        void iteration()
        {
            if (myLockCounter == 0)
            {
                myWatcher.start();
            }

            myLockCounter++;

            float checkResult = myWatcher.check();
            // Inline iteration continues unless the time quota is exceeded or more than 100 calls
            // are nested, which first happens on the 101st nested call; in that case _iteration is
            // queued with zero delay on Core.jobProcessor and this stack unwinds.
            if (checkResult > myTimeQuoteInMilliseconds || myLockCounter > 100 //to prevent stackoverflow in any case
                    )
            {
                // start new chain
                Core.jobProcessor.queueJob(0, this._iteration, "JobChainIteration");
            }
            else
            {
                _iteration();
            }

            myLockCounter--;
        }

        /// <summary>
        /// The executor's board is the root job's own board; pushJob then makes the root job
        /// current, and iteration runs its body.
        /// </summary>
        public void execute(Job job)
        {
            myBlackboard = job.myBlackboard;
            pushJob(job);
            iteration();
        }
    }
}
