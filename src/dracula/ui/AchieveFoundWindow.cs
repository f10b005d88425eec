/*
 * A popup announcing an earned achievement. A polling job, started by gameplay start or a
 * showAchieveWindow event, takes the next queued achievement when no popup is up, time is not
 * paused and no tutorial is running. showAchieve fills and animates the window, pauses time and
 * script execution, and schedules an automatic close. cancelShow, reached from the OK button or
 * that timer, undoes the pause. The shown flag and both job handles are static, so all instances
 * share one poller and one close timer.
 */
using ni;
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.based.ui;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.ui.es;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
    public class AchieveFoundWindow : UIWindowBaseObject
    {
        private static bool isWindowShown = false;

        /// <summary>
        /// The base local position; the slide-in tween adds its y offset to this.
        /// </summary>
        public Vector3 myPositionOffset = Vector3.zero;
        
        private static FunctionJob myShowQueueJob = null;

        private NIButtonMesh ok;
        private ni.game.based.text.TextObjectTMP myCollectedAchievesTextTMP;
        private ni.game.based.text.TextObjectTMP myAchiveNameTextTMP;
        private string myCollectedString;

        private ITween myTween1 = null;
        private ITween myTween2 = null;

        private static FunctionJob myCancelShowAchieveTooltipJob = null;
        
        protected override void onCreated()
        {
            base.onCreated();

            myCollectedAchievesTextTMP = getChildByName<ni.game.based.text.TextObjectTMP>("CollectedAchievesText");
            myAchiveNameTextTMP = getChildByName<ni.game.based.text.TextObjectTMP>("AchieveName");
            // Read once from the authored text so the format placeholder is kept; showAchieve
            // always formats from this copy, not from the last shown text.
            myCollectedString = myCollectedAchievesTextTMP.getText();

            ok = getChildByName<NIButtonMesh>("OkButton");
            ok.addListener(delegate(NIButtonBaseMesh b)
            {
                cancelShow();
            });

            listenEvents<ni.game.gameresources.events.ActionEvent>(delegate(ni.game.gameresources.events.ActionEvent obj)
            {
                switch (obj.ACTION)
                {
                    case "gameplay:started":
                        // A level load cancels every gameplay job, so the handle of one pending
                        // when the last level was left is stale.
                        destroyShowJob();
                        createShowJob();
                        break;
                    // Starts the poller only if none is running; a running poller keeps its
                    // schedule.
                    case "showAchieveWindow":
                        createShowJob();
                        break;

                    // The poller is cancelled on the next job-processor run, with delay 0, not
                    // inside this handler.
                    case "levelCompleted":
                        Core.jobProcessor.queueJob(0, () =>
                        {
                            destroyShowJob();
                        }, "CancelShowAchieveFoundWindowJob", false, 0);
                        break;
                }
            }, false);
            
            addDestroyHandler(() =>
            {
                if (myTween1 != null)
                {
                    myTween1.destroy();
                }
                if (myTween2 != null)
                {
                    myTween2.destroy();
                }
                destroyShowJob();
            }, null);
        }
        
        private void createShowJob()
        {
            if (myShowQueueJob == null)
            {
                // Repeats with 2000 as its delay. While the popup is up, time is paused or the
                // tutorial flag is non-zero, a run does nothing. An empty queue ends the poller
                // until the next event starts it again.
                myShowQueueJob = Core.gameplayProcessor.queueJob(2000, () =>
                {
                    if (!isWindowShown && !ni.time.TimeManager.isPaused && ni.utils.math.TypeConvert.asInt(Core.logicManager.getVariableValue(ni.game.tutorial.TutorialManager.strIsTutorialActive)) == 0)
                    {
                        if (ni.game.achievements.AchieveManager.isShowQueueEmpty())
                        {
                            destroyShowJob();
                        }
                        else
                        {
                            showAchieve(ni.game.achievements.AchieveManager.getAchieveToShow());
                        }
                    }
                }, "ShowAchievesQueueJob", true, 0);
            }
        }
        
        /// <summary>
        /// Clearing the static handle lets createShowJob queue a new poller.
        /// </summary>
        private void destroyShowJob()
        {
            Core.gameplayProcessor.cancelJob(myShowQueueJob);
            myShowQueueJob = null;
        }

        protected override void onShow()
        {
            // These are the starting values of the tweens, so nothing jumps on the first frame.
            transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
            transform.SetLocalY(-0.3f);

            // The tweens are built once and rewound on each show. Scale eases out from 0.6 to 1.06
            // and then goes linearly back to 1, an overshoot before settling.
            if (myTween1 == null)
            {
                ITween[] tweens = new ITween[]
                {
                    new ni.tween.Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut, (value) =>
                    {
                        float scale = (float)value;
                        transform.localScale = new Vector3(scale, scale, transform.localScale.z);
                    }, false), 
                    new ni.tween.Tween(0.1f, 1.06f, 1f, EaseLinear.easeNone, delegate(object value)
                    {
                        float scale = (float)value;
                        transform.localScale = new Vector3(scale, scale, transform.localScale.z);
                    }, false)
                };

                myTween1 = new TweenChain(tweens, false);
            }
            myTween1.rewind();
            TweenEngine.addTween(myTween1);

            if (myTween2 == null)
            {
                // Slides the y offset from -0.3 up to 0 around myPositionOffset, with no easing
                // function given.
                myTween2 = new ni.tween.Tween(0.5f, -0.3f, 0f, null, delegate(object value)
                {
                    transform.localPosition = new Vector3(myPositionOffset.x, myPositionOffset.y + (float)value, myPositionOffset.z);
                }, false);
            }
            myTween2.rewind();
            TweenEngine.addTween(myTween2);
        }
        
        /// <summary>
        /// Only detaches the tweens from the engine; they are kept for the next show and destroyed
        /// in the destroy handler.
        /// </summary>
        protected override void onHide()
        {
            if (myTween1 != null)
            {
                TweenEngine.removeTween(myTween1);
            }
            if (myTween2 != null)
            {
                TweenEngine.removeTween(myTween2);
            }
        }

        public void showAchieve(ni.game.achievements.Achieve achieve)
        {
            // Pausing time here also stops the poller from showing another achievement until
            // cancelShow unpauses it.
            ni.manuscript.ManuscriptEngine.allowExecution(false);
            ni.time.TimeManager.setPause(true);

            myAchiveNameTextTMP.setText(achieve.getNameKey(), string.Empty);
            // Example: with 3 of 20 achievements completed, the template is filled with "3/20".
            myCollectedAchievesTextTMP.setTextAsIs(string.Format(myCollectedString, 
                ni.game.achievements.AchieveManager.getCompletedAchievesCount().ToString() + "/" + ni.game.achievements.AchieveManager.getAchievesCount().ToString()
                ));
            // Puts the count text 0.1 below the name, using the name's measured height. A name at
            // y 1 with text height 0.5 puts it at 0.4, so the count follows multi-line names.
            myCollectedAchievesTextTMP.transform.localPosition = myCollectedAchievesTextTMP.transform.localPosition.SetY(myAchiveNameTextTMP.transform.localPosition.y - (myAchiveNameTextTMP.getTextHeight() + 0.1f));

            ni.game.based.MeshAnimatorObject achieveIco = getChildByName<ni.game.based.MeshAnimatorObject>("AchieveIcon");
            if (achieveIco != null)
            {
                achieveIco.setMesh(achieve.getIcon());
            }

            showNow();
            isWindowShown = true;

            // A pending close timer from an earlier show is replaced, so the close always counts
            // from the latest show.
            if (myCancelShowAchieveTooltipJob != null)
            {
                Core.jobProcessor.cancelJob(myCancelShowAchieveTooltipJob);
            }
            myCancelShowAchieveTooltipJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.timeToShowAchieveFoundPopup, () =>
            {
                cancelShow();
            }, "CancelShowAchieveTooltipJob", false, 0);
        }

        public void cancelShow()
        {
            // Does nothing unless a popup is up, so a second call from the button or the timer
            // leaves pause and script state unchanged.
            if (isWindowShown)
            {
                if (myCancelShowAchieveTooltipJob != null)
                {
                    Core.jobProcessor.cancelJob(myCancelShowAchieveTooltipJob);
                    myCancelShowAchieveTooltipJob = null;
                }
                hideNow();
                isWindowShown = false;
                ni.time.TimeManager.setPause(false);
                ni.manuscript.ManuscriptEngine.allowExecution(true);
            }
        }
    }
}
