/*
 * Plays scripted picture sequences one frame at a time. A Comics shows timed frames in a
 * ComicsWindow, a Dialog shows timed frames with left and right speakers in a DialogWindow, and
 * DialogFrame holds one dialog frame's data. Both sequence types load their frames from JSON
 * through unSerialize. The first start call outside editor mode opens the popup, and later frames
 * reuse it. Each frame queues a timed job on the job processor whose callback advances to the next
 * frame. Progress lives in myCurrentFrame: startNextFrame increments it and calls start again, and
 * start ends the sequence once the index reaches the frame count.
 */
using System.Collections.Generic;
using ni.algo;
using ni.algo.types;
using ni.algo.collection;
using ni.async;
using ni.events;
using ni.serialization;
using ni.tween;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using ee = ni.ee;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using AnimationCurve = UnityEngine.AnimationCurve;
using ni.utils;
using UnityEngine;

namespace ni.game.briefings
{
    /// <summary>
    /// Shows each frame for its configured time and then advances. When the frames run out it
    /// either hands control to the delegate given to onComplete, or tears down the popup and
    /// itself.
    /// </summary>
    public class Comics : Destroyable, ISerializable
    {
        /// <summary>
        /// Index into myFrames of the frame being shown; start treats any value at or past Count as
        /// the end of the sequence.
        /// </summary>
        private int myCurrentFrame;
        private List<ComicsFrame> myFrames = new List<ComicsFrame>();
        /// <summary>
        /// Pending timer that advances to the next frame; null when none is queued or after
        /// cancelJob.
        /// </summary>
        private FunctionJob myComicsJob;
        /// <summary>
        /// Created by the first start outside editor mode and reused for every later frame; it gets
        /// a back reference to this Comics through currentComics.
        /// </summary>
        private ComicsWindow framePopup;
        private string myName;
        
        /// <summary>
        /// When set, complete calls it instead of destroying the popup and this object, so whoever
        /// receives it then owns that cleanup.
        /// </summary>
        private VoidDelegate myOnCompleteDelegate;
        
        private static readonly Str strDataWindows_ComicsScreen = Str.create("Data/Windows/ComicsScreen");

        #region ISerializable

        /// <summary>
        /// Writes the name and then each frame in list order into a 'frames' array; unlike Dialog,
        /// no 'type' key is written.
        /// </summary>
        public void serialize(JsonSerializer serializer)
        {
            serializer.add("name", myName);
            JsonSerializer.Array framesArray = serializer.addArray("frames");
            for (int i = 0; i < myFrames.Count; ++i)
            {
                ComicsFrame benefitOnLevel = myFrames[i];
                benefitOnLevel.serialize(framesArray.addItem());
            }
        }

        /// <summary>
        /// Frames are appended to whatever myFrames already holds, so loading twice into the same
        /// object duplicates them; a missing name becomes an empty string.
        /// </summary>
        public void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getString("name", string.Empty);
            JsonSerializer.Array framesArray = serializer.getArray("frames");
            for (int i = 0; i < framesArray.size(); ++i)
            {
                JsonSerializer framesJson = framesArray.getItem(i);
                ComicsFrame newElement = new ComicsFrame(); 
                newElement.unSerialize(framesJson);
                myFrames.Add(newElement);
            }
        }

        /// <summary>
        /// Reads the frame at myCurrentFrame without a range check, so it is only meaningful while
        /// the index is below getFramesCount.
        /// </summary>
        public string getCurrentFrameText()
        {
            return myFrames[myCurrentFrame].myComicsText;
        }
        
        #endregion

        public Str getCurrentFrameBackgroundRes()
        {
            return myFrames[myCurrentFrame].myBackgroundRes;
        }

        public int getCurrentFrameIndex()
        {
            return myCurrentFrame;
        }

        public int getFramesCount()
        {
            return myFrames.Count;
        }

        /// <summary>
        /// Shows the current frame and arms its timer, or finishes the sequence when the index has
        /// passed the last frame. Example: with 3 frames, indexes 0 to 2 each open or refresh the
        /// popup and queue a job for that frame's myTime; the third timer raises the index to 3,
        /// and this call then goes to complete.
        /// </summary>
        public void start()
        {
            // In editor mode nothing is shown and any pending timer is dropped, so the sequence
            // stays on its current frame.
            if (Core.EDITOR_MODE)
            {
                cancelJob();
            }
            else if (myCurrentFrame < myFrames.Count)
            {
                if (framePopup == null)
                {
                    framePopup = Core.windowManager.openWindow<ComicsWindow>(strDataWindows_ComicsScreen, WindowType.Popup);
                    framePopup.currentComics = this;
                }
                // Called again for every frame shown while the same window stays open, not only
                // when it is created.
                framePopup.initialize();
                
                // The job fires after the frame's myTime and advances through startNextFrame,
                // which cancels and clears this job reference before moving on.
                myComicsJob = Core.jobProcessor.queueJob(myFrames[myCurrentFrame].myTime, delegate {startNextFrame();}, "ComicsJob");
            }
            else
            {
                complete();
            }
        }

        /// <summary>
        /// Replaces any earlier delegate; only one is kept.
        /// </summary>
        public void onComplete(VoidDelegate onCompleteDelegate)
        {
            myOnCompleteDelegate = onCompleteDelegate;
        }
        
        /// <summary>
        /// Cancelling first stops a still-queued timer from advancing the frame after the sequence
        /// has ended.
        /// </summary>
        public void complete()
        {
            cancelJob();
            if (myOnCompleteDelegate != null)
            {
                myOnCompleteDelegate();
            }
            else
            {
                // Without a delegate, the popup is destroyed first and then this object itself.
                destroyFramePopup();
                destroy();
            }
        }

        public void destroyFramePopup()
        {
            if (framePopup != null)
            {
                framePopup.destroy();
            }
        }

        /// <summary>
        /// Cancelling before the increment means a call made before the timer fires does not leave
        /// the old timer running to skip a second frame.
        /// </summary>
        public void startNextFrame()
        {
            cancelJob();
            ++myCurrentFrame;
            start();
        }

        /// <summary>
        /// Steps back one frame, dropping the pending timer and showing the earlier frame with a
        /// fresh full timer.
        /// </summary>
        public void startPreviousFrame()
        {
            cancelJob();
            --myCurrentFrame;
            start();
        }

        /// <summary>
        /// Clearing the field after cancelling makes repeated calls do nothing.
        /// </summary>
        public void cancelJob()
        {
            if (myComicsJob != null)
            {
                Core.jobProcessor.cancelJob(myComicsJob);
                myComicsJob = null;
            }
        }

        /// <summary>
        /// Pausing cancels the job through the job processor but keeps the reference, so resuming
        /// can pass the same job to resumeJob. With no pending job, both directions do nothing.
        /// </summary>
        public void setTimerPause(bool isPaused)
        {
            if (myComicsJob != null)
            {
                if (isPaused)
                {
                    Core.jobProcessor.cancelJob(myComicsJob);
                }
                else
                {
                    Core.jobProcessor.resumeJob(myComicsJob);
                }
            }
        }
    }

    /// <summary>
    /// Data for one dialog frame: an optional background, optional left and right character
    /// resources and texts, and how long the frame stays up.
    /// </summary>
    public class DialogFrame : ISerializable
    {
        public Str myBackgroundRes;
        public Str myLeftRes;
        public Str myRightRes;
        public string myLeftText;
        public string myRightText;
        public int myTime;

        #region ISerializable

        /// <summary>
        /// Empty resources and texts are left out of the JSON; time is always written.
        /// </summary>
        public void serialize(JsonSerializer serializer)
        {
            if (!Str.isNullOrEmpty(myBackgroundRes)) serializer.add("background", myBackgroundRes);
            if (!Str.isNullOrEmpty(myLeftRes)) serializer.add("left", myLeftRes);
            if (!Str.isNullOrEmpty(myRightRes)) serializer.add("right", myRightRes);
            if (!string.IsNullOrEmpty(myLeftText)) serializer.add("leftText", myLeftText);
            if (!string.IsNullOrEmpty(myRightText)) serializer.add("rightText", myRightText);
            serializer.add("time", myTime);
        }

        /// <summary>
        /// Missing texts load as empty strings and a missing time loads as 0.
        /// </summary>
        public void unSerialize(JsonSerializer serializer)
        {
            myBackgroundRes = serializer.getStr("background");
            myLeftRes = serializer.getStr("left");
            myRightRes = serializer.getStr("right");
            myLeftText = serializer.getString("leftText", string.Empty);
            myRightText = serializer.getString("rightText", string.Empty);
            myTime = serializer.getInt("time", 0);
        }
        #endregion
    }

    /// <summary>
    /// Runs a sequence of DialogFrames in a DialogWindow, advancing on each frame's timer, and
    /// destroys the window and itself after the last frame.
    /// </summary>
    public class Dialog : Destroyable, ISerializable
    {
        private int myCurrentFrame;
        private List<DialogFrame> myFrames = new List<DialogFrame>();
        private FunctionJob myDialogJob;
        private DialogWindow framePopup;
        private string myName;

        private static readonly Str strDataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");

        public Dialog(HookHandler destroyHandler = null) : base(destroyHandler)
        {
        }

        #region ISerializable

        /// <summary>
        /// The 'type' key marks the record as a dialog; frames are written in list order.
        /// </summary>
        public void serialize(JsonSerializer serializer)
        {
            serializer.add("name", myName);
            serializer.add("type", "dialog");
            
            JsonSerializer.Array framesArray = serializer.addArray("frames");
            for (int i = 0; i < myFrames.Count; ++i)
            {
                DialogFrame benefitOnLevel = myFrames[i];
                benefitOnLevel.serialize(framesArray.addItem());
            }
        }

        /// <summary>
        /// Appends frames to the list the same way Comics.unSerialize does; nothing is cleared
        /// first.
        /// </summary>
        public void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getString("name", string.Empty);
            JsonSerializer.Array framesArray = serializer.getArray("frames");
            for (int i = 0; i < framesArray.size(); ++i)
            {
                JsonSerializer framesJson = framesArray.getItem(i);
                DialogFrame newElement = new DialogFrame(); 
                newElement.unSerialize(framesJson);
                myFrames.Add(newElement);
            }
        }

        #endregion

        /// <summary>
        /// Applies the current frame to the popup and queues its timer. Each part behaves
        /// differently when empty: a missing background keeps the previous one, a missing character
        /// hides that side, and text is shown for one side only.
        /// </summary>
        public void start()
        {
            if (Core.EDITOR_MODE)
            {
                cancelJob();
                return;
            }
            if (myCurrentFrame < myFrames.Count)
            {
                DialogFrame currentFrame = myFrames[myCurrentFrame];
                if (framePopup == null)
                {
                    framePopup = Core.windowManager.openWindow<DialogWindow>(strDataWindows_DialogScreen, WindowType.Popup);
                    framePopup.currentDialog = this;
                }

                if (!Str.isNullOrEmpty(currentFrame.myBackgroundRes))
                {
                    framePopup.setBackRes(currentFrame.myBackgroundRes);
                }
                
                if (!Str.isNullOrEmpty(currentFrame.myLeftRes))
                {
                    framePopup.setLeftCharacterRes(currentFrame.myLeftRes);
                    framePopup.setLeftCharacterActive(true);
                }
                else 
                {
                    framePopup.setLeftCharacterActive(false);
                }
                
                if (!Str.isNullOrEmpty(currentFrame.myRightRes))
                {
                    framePopup.setRightCharacterRes(currentFrame.myRightRes);
                    framePopup.setRightCharacterActive(true);
                }
                else
                {
                    framePopup.setRightCharacterActive(false);
                }
                
                // Left text wins when both sides have text; the second argument is false only for
                // the first frame (index 0).
                if (!string.IsNullOrEmpty(currentFrame.myLeftText))
                {
                    framePopup.setLeftCharacterText(currentFrame.myLeftText, myCurrentFrame > 0);
                }
                else if (!string.IsNullOrEmpty(currentFrame.myRightText))
                {
                    framePopup.setRightCharacterText(currentFrame.myRightText, myCurrentFrame > 0);
                }
                else
                {
                    // With no text on either side, the text box is hidden.
                    framePopup.setTextBoxActive(false);
                }
                // The timer callback calls startNextFrame, which raises the index and calls start
                // again.
                myDialogJob = Core.jobProcessor.queueJob(currentFrame.myTime, delegate {startNextFrame();}, "DialogJob");
            } 
            else
            {
                // Past the last frame, the popup is destroyed if one was opened, and then this
                // object is destroyed; there is no completion callback.
                if (framePopup != null)
                {
                    framePopup.destroy();
                }
                destroy();
            }
        }

        public void startNextFrame()
        {
            ++myCurrentFrame;
            start();
        }

        /// <summary>
        /// Only rewinds the index; the popup and any pending job are left as they are, so a
        /// following start shows frame 0 again.
        /// </summary>
        public void resetCurrentFrame()
        {
            myCurrentFrame = 0;
        }
        
        /// <summary>
        /// Cancels a pending timer; the job reference is kept.
        /// </summary>
        public void cancelJob()
        {
            if (myDialogJob != null)
            {
                Core.jobProcessor.cancelJob(myDialogJob);
            }
        }
    }
}
