/*
 * Time-driven float animation: a Tween eases a value from a start to a finish over a duration and
 * hands each new value to its setter delegate, a TweenDelay only waits, and a TweenChain runs any
 * ITween steps one after another. The owner advances each object by calling update with elapsed
 * time. Once the accumulated time reaches the duration, the object clamps its time, records how
 * far it overshot and marks itself completed, and a Tween also fires its completed delegate. A
 * chain reads that overshoot through remainingTime and feeds it into the next step, so several
 * short steps can finish within one update. nextTween builds a follow-on Tween that starts at the
 * previous finish value, which is how chains are extended one step at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ni.tween
{
    /// <summary>
    /// Animation tween
    /// </summary>
    public class Tween : ITween
    {
        /// <summary>
        /// Accumulated time since construction or the last rewind; clamped to myDuration on
        /// completion, so the ease function never sees a time past the duration.
        /// </summary>
        private float myCurrentTime;
        private float myDuration;
        private float myStartValue;
        /// <summary>
        /// Finish minus start, computed once in the constructor, because the ease functions take a
        /// start and a delta rather than a finish value; for example, start 2 and finish 5 give
        /// delta 3.
        /// </summary>
        private float myDeltaValue;
        private float myFinishValue;
        /// <summary>
        /// Time left over past myDuration in the update that completed the tween; TweenChain passes
        /// it on to the next step.
        /// </summary>
        private float myRemainingTime;
        private bool myIsCompleted;
        private TweenSetter myTweenSetter;
        private TweenCompleted myTweenCompleted;
        /// <summary>
        /// Stays linear unless the constructor receives a non-null ease function.
        /// </summary>
        private TweenEaseFunc myTweenFunction = ease.EaseLinear.easeNone;
        private bool myUseGameplayTime;
                
        public Tween(float duration, 
                     float startValue, 
                     float finishValue, 
                     TweenEaseFunc tweenFunction,
                     TweenSetter tweenSetter,
                     bool useGameplayTime = false)
        {
            if (tweenFunction != null)
            {
                myTweenFunction = tweenFunction;
            }
            myFinishValue = finishValue;
            myDuration = duration;
            myStartValue = startValue;
            myTweenSetter = tweenSetter;
            myDeltaValue = myFinishValue - startValue;
            myUseGameplayTime = useGameplayTime;
        }

        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
            myDuration = duration;
        }

        public float getDuration()
        {
            return myDuration;
        }

        public float getStartValue()
        {
            return myStartValue;
        }

        public float getFinishValue()
        {
            return myFinishValue;
        }

        public TweenSetter getTweenSetter()
        {
            return myTweenSetter;
        }

        public TweenEaseFunc getTweenFunction()
        {
            return myTweenFunction;
        }

        /// <summary>
        /// Resets progress so that update runs the tween again from its start value; the setter is
        /// not called here, so the target keeps its last value until the next update.
        /// </summary>
        public void rewind()
        {
            myCurrentTime = 0f;
            myRemainingTime = 0f;
            myIsCompleted = false;
        }

        /// <summary>
        /// Builds a new Tween that starts at this tween's finish value and reuses this tween's
        /// setter when none is given; a null ease function falls back to linear in the constructor.
        /// finishValue is unboxed, so it must be a boxed float, because a boxed int or double
        /// throws InvalidCastException. The new tween takes the default gameplay-time flag, not
        /// this one's.
        /// </summary>
        public ITween nextTween(float duration, 
                                object finishValue, 
                                TweenEaseFunc tweenFunction = null, 
                                TweenSetter tweenSetter = null)
        {
            if (tweenSetter == null)
            {
                tweenSetter = myTweenSetter;
            }
            return new Tween(duration, 
                             myFinishValue, 
                             (float)finishValue,
                             tweenFunction,
                             tweenSetter);
        }

        public bool isCompleted()
        {
            return myIsCompleted;
        }

        public float remainingTime()
        {
            return myRemainingTime;
        }

        /// <summary>
        /// Adds deltaTime and always ends by pushing the eased value through the setter. For
        /// example, with duration 1, time 0.9 and deltaTime 0.3, the total is 1.2, remaining time
        /// becomes 0.2, and the setter receives the value at time 1, which under linear easing is
        /// the finish value.
        /// </summary>
        public void update(float deltaTime)
        {
            myCurrentTime += deltaTime;

            // Time keeps accumulating after completion, so any further update re-enters this
            // branch and fires the delegate again; TweenChain avoids this by moving past a
            // completed step.
            if (myCurrentTime >= myDuration)
            {
                // Calculating the remaining time
                myRemainingTime = myCurrentTime - myDuration;
                // Resetting the current time to duration
                myCurrentTime = myDuration;
                myIsCompleted = true;

                if(myTweenCompleted != null)
                {
                    // The delegate runs before the final setter call below, so the last value is
                    // applied after the delegate returns.
                    myTweenCompleted();
                }
            }

            myTweenSetter(myTweenFunction(myCurrentTime, myDuration, myStartValue, myDeltaValue));
        }

        /// <summary>
        /// Fires the delegate only if the tween was not already completed, so destroying a finished
        /// tween does not repeat the callback; the setter is not called.
        /// </summary>
        public void destroy()
        {
            bool wasCompleted = myIsCompleted;
            myIsCompleted = true;

            if (!wasCompleted && myTweenCompleted != null)
            {
                myTweenCompleted();
            }
        }
    }

    #region TweenChain

    /// <summary>
    /// Tween chain consisting of many tweens
    /// </summary>
    public class TweenChain : ITween
    {
        /// <summary>
        /// Steps in run order; any ITween can be a step, including another chain.
        /// </summary>
        private List<ITween> myTweens = new List<ITween>();
        /// <summary>
        /// Index of the step being updated; once it equals myTweens.Count in a non-repeating chain,
        /// update returns at once.
        /// </summary>
        private int myCurrentTween = 0;
        private bool myIsCompleted;
        private float myRemainingTime;
        private bool myRepeatable;
        private bool myUseGameplayTime;
        private TweenCompleted myTweenCompleted;

        public TweenChain(bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
        }

        public TweenChain(ITween tween, bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
            myTweens.Add(tween);
        }

        public TweenChain(ITween[] tweens, bool useGameplayTime = false)
        {
            myUseGameplayTime = useGameplayTime;
            myTweens.AddRange(tweens);
        }


        public List<ITween> getTweens()
        {
            return myTweens;
        }

        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        /// <summary>
        /// Rewinds every step as well as the index, so a repeated chain replays each step from its
        /// start.
        /// </summary>
        public void rewind()
        {
            myCurrentTween = 0;
            myRemainingTime = 0;
            myIsCompleted = false;

            for (int i = 0; i < myTweens.Count; i++)
            {
                myTweens[ i ].rewind();
            }
        }

        public ITween addTween(ITween tween)
        {
            myTweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Behaves like addTween, but returns the argument with its concrete type so that the
        /// caller can keep configuring it.
        /// </summary>
        public TypeOfTween addTween<TypeOfTween>(TypeOfTween tween) where TypeOfTween : ITween
        {
            myTweens.Add(tween);
            return tween;
        }

        public TweenChain repeatable(bool isRepeatable)
        {
            myRepeatable = isRepeatable;
            return this;
        }

        /// <summary>
        /// Appends an existing step and returns the chain so that calls can be strung together.
        /// </summary>
        public TweenChain chain(ITween tween)
        {
            myTweens.Add(tween);
            return this;
        }

        /// <summary>
        /// Appends a Tween that starts where the current last step finishes; returns the chain
        /// rather than the new tween.
        /// </summary>
        public TweenChain chain(float duration,
                            object finishValue,
                            TweenEaseFunc tweenFunction = null,
                            TweenSetter tweenSetter = null)
        {
            this.nextTween(duration, finishValue, tweenFunction, tweenSetter);
            return this;
        }

        public ITween nextTween(float duration,
                                object finishValue,
                                TweenEaseFunc tweenFunction = null,
                                TweenSetter tweenSetter = null)
        {
            // Needs at least one step already in the list, because the new tween's start value and
            // default setter come from the last step.
            ITween tween = myTweens[ myTweens.Count - 1 ].nextTween(duration, finishValue, tweenFunction, tweenSetter);
            this.addTween(tween);
            return tween;
        }

        /// <summary>
        /// Each time a step completes, its overshoot becomes the time given to the next step, so
        /// one update can pass through several steps. For example, take step A of duration 1 at
        /// time 0.9, then step B of duration 0.1, and an update of 0.3: A finishes with 0.2 left, B
        /// is rewound and updated with 0.2, B finishes with 0.1 left, and that 0.1 goes to the step
        /// after B.
        /// </summary>
        public void update(float deltaTime)
        {
            // Covers both an empty chain and a finished non-repeating chain, so update never
            // completes an empty chain.
            if (myCurrentTween >= myTweens.Count)
            {
                return;
            }

            float updateTime = deltaTime;

            while (true)
            {
                ITween tween = myTweens[ myCurrentTween ];

                tween.update(updateTime);
                if (tween.isCompleted())
                {
                    myCurrentTween = myCurrentTween + 1;

                    if (myCurrentTween < myTweens.Count)
                    {
                        // Clears progress left from an earlier pass before the step receives the
                        // carried-over time.
                        myTweens[ myCurrentTween ].rewind();
                    }

                    if (myCurrentTween == myTweens.Count)
                    {
                        if (myRepeatable)
                        {
                            // A repeating chain starts again at step 0, the leftover time of this
                            // update is dropped by the return below, and update never marks the
                            // chain completed.
                            this.rewind();
                        }
                        else
                        {
                            myIsCompleted = true;
                            if (myTweenCompleted != null)
                            {
                                myTweenCompleted();
                            }
                            
                            // Stored after the delegate has run, so a delegate that reads
                            // remainingTime still sees the earlier value.
                            myRemainingTime = tween.remainingTime();
                        }

                        return;
                    }

                    updateTime = tween.remainingTime();
                }
                else
                {
                    break;
                }
            }
        }

        public float remainingTime()
        {
            return myRemainingTime;
        }

        public bool isCompleted()
        {
            return myIsCompleted;
        }

        /// <summary>
        /// Only marks the chain completed; the current step is left as it is and the completed
        /// delegate is not called.
        /// </summary>
        public void destroy()
        {
            myIsCompleted = true;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
        }
    }

    #endregion
    
    /// <summary>
    /// Delay in animations/tweening
    /// </summary>
    public class TweenDelay : ITween
    {
        private float myCurrentTime;
        private float myDuration;
        private float myFinishValue;
        private float myRemainingTime;
        private bool myIsCompleted;
        private bool myUseGameplayTime;
        private TweenSetter myTweenSetter;
        private TweenCompleted myTweenCompleted;
        
        public TweenDelay(float duration, float finishValue = 0f, 
                          TweenEaseFunc tweenFunction = null, 
                          TweenSetter tweenSetter = null,
                          bool useGameplayTime = false)
        {
            myFinishValue = finishValue;
            myDuration = duration;
            myTweenSetter = tweenSetter;
            myUseGameplayTime = useGameplayTime;
        }

        public bool isUseGameplayTime()
        {
            return myUseGameplayTime;
        }

        public void setTweenCompletedDelegate(TweenCompleted tweenCompleted)
        {
            myTweenCompleted = tweenCompleted;
        }

        public void setDuration(float duration)
        {
            myDuration = duration;
        }

        public void rewind()
        {
            myCurrentTime = 0f;
            myRemainingTime = 0f;
            myIsCompleted = false;
        }

        /// <summary>
        /// The follow-on Tween starts at the finishValue given to this delay's constructor, which
        /// is 0 by default, so a delay placed first in a chain decides where the next tween starts.
        /// </summary>
        public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null)
        {
            if (tweenSetter == null)
            {
                tweenSetter = myTweenSetter;
            }
            return new Tween(duration, myFinishValue, (float)finishValue, tweenFunction, tweenSetter);
        }

        public bool isCompleted()
        {
            return myIsCompleted;
        }

        public float remainingTime()
        {
            return myRemainingTime;
        }

        /// <summary>
        /// Keeps the same timing as Tween.update but calls no setter: it only counts time, records
        /// the overshoot and signals completion.
        /// </summary>
        public void update(float deltaTime)
        {
            myCurrentTime += deltaTime;

            if (myCurrentTime >= myDuration)
            {
                // Calculating the remaining time
                myRemainingTime = myCurrentTime - myDuration;

                // Resetting the current time to duration
                myCurrentTime = myDuration;
                myIsCompleted = true;

                if (myTweenCompleted != null)
                {
                    myTweenCompleted();
                }
            }
        }

        /// <summary>
        /// Marks completion without calling the delegate, unlike Tween.destroy.
        /// </summary>
        public void destroy()
        {
            myIsCompleted = true;
        }
    }
}
