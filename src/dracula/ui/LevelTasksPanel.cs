/*
 * Drives the level HUD strip: a row of task captions that get a strike line when a task completes,
 * and a row of booster slots numbered by group, each with bright and dark buttons, an icon, an
 * active overlay, a vertical recharge bar, a countdown timer and, for groups 3 to 5, a horizontal
 * bar that fills one slot after another. onCreated finds the named children and wires the tooltip
 * and event handlers, and initialize must run afterwards, once the level object exists.
 * BoosterEvents then call onStartBooster and onFinishBooster. Repeating jobs on gameplayProcessor
 * animate bars and timers, and the destroy handler cancels them.
 */
using System;
using System.Collections.Generic;
using dracula.ui;
using ni.@async;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.leveleditor;
using ni.screen;
using ni.tween;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
	public class LevelTasksPanel : UIWindowBase
	{
		/// <summary>
		/// Names of logic-manager counters raised by the booster click listener for groups above 2.
		/// </summary>
		private static readonly Str strUsedActivebooster = Str.create("used.activebooster");
		private static readonly Str str_used_activebooster10_onlevel = Str.create("used.activebooster10.onlevel");
		private static readonly Str str_used_activeboosterspair_onlevel = Str.create("used.activeboosterspair.onlevel");
		/// <summary>
		/// Icon mesh names returned by getBonusIcon for each booster name.
		/// </summary>
		private static readonly Str str_icobonuswood = Str.create("icobonuswood");
		private static readonly Str str_icobonusstone = Str.create("icobonusstone");
		private static readonly Str str_icobonusrun = Str.create("icobonusrun");
		private static readonly Str str_icobonuswork = Str.create("icobonuswork");
		private static readonly Str str_icobonusupgrade = Str.create("icobonusupgrade");
		private static readonly Str str_icobonustornado = Str.create("icobonustornado");
		private static readonly Str str_icobonusbag = Str.create("icobonusbag");
		private static readonly Str str_icobonushouse = Str.create("icobonushouse");
		private static readonly Str str_icobonusfastrun = Str.create("icobonusfastrun");
		private static readonly Str str_icobonusfastwork = Str.create("icobonusfastwork");
		private static readonly Str str_icobonusworkerplus = Str.create("icobonusworkerplus");
		/// <summary>
		/// Resource name that marks a bonus button as usable in isBonusButtonAvailable.
		/// </summary>
		private static readonly Str str_dpbonusbtn1 = Str.create("dpbonusbtn1");

		private DraculaLevel myDraculaLevel;
		/// <summary>
		/// While false, horizontal-bar ticks return without growing. onStartBooster clears it for
		/// groups 3 to 5 and onFinishBooster sets it again.
		/// </summary>
		private bool myIsHorizontalProgressbarEnabled;
		/// <summary>
		/// Slot whose horizontal bar is currently filling; 0 means no slot has claimed it yet, so
		/// the next slot restarted will take it.
		/// </summary>
		private int myActiveBonusMultilineProgressbarIndex;

		private Multiline myTasksBack;
		private List<TextObjectTMP> myTaskTextList;
		private List<MeshAnimatorObject> myTaskDelimiterList;
		private List<MeshAnimatorObject> myTaskLineList;

		/// <summary>
		/// Every per-slot array has boostersCount + 1 entries so a group number indexes it
		/// directly; entry 0 is never filled or read.
		/// </summary>
		private MeshAnimatorObject[] myBonuses = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];

		private NIButtonMesh[] myChangeBonusButtons = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
		private MeshAnimatorObject[] myChangeBonusButtonBacks = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
		private MeshAnimatorObject[] myBonusIcons = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
		private MeshAnimatorObject[] myBonusActives = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
		/// <summary>
		/// The hover delegate last attached to each slot is kept so initializeBoosterUI can detach
		/// it before attaching a new one.
		/// </summary>
		private VoidDelegate[] myBonusActivesRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];

		private NIButtonMesh[] myBonusButtons = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
		private VoidDelegate[] myBonusButtonsRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];

		private NIButtonMesh[] myBonusButtonsDark = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
		private VoidDelegate[] myBonusButtonsDarkRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];

		private NIProgressbarMesh[] myBonusProgressbars = new ni.game.based.ui.NIProgressbarMesh[DraculaSourcesConstants.boostersCount + 1];
		private FunctionJob[] myBonusProgressJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];

		private Multiline[] myBonusMultilineProgressbars = new Multiline[DraculaSourcesConstants.boostersCount + 1];
		private FunctionJob[] myBonusMultilineProgressJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];

		private MeshAnimatorObject[] myBonusTimerBacks = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
		private TextObjectTMP[] myBonusTimers = new TextObjectTMP[DraculaSourcesConstants.boostersCount + 1];
		private FunctionJob[] myBonusTimerJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];

		/// <summary>
		/// Static, so every onCreated replaces it with a new tooltip attached to that panel.
		/// </summary>
		private static InfoTooltip myBonusInfoTooltip;

		private FunctionJob myShowBonusInfoTooltipJob;
		private FunctionJob myHideBonusInfoTooltipJob;

		/// <summary>
		/// Name of the previous group-3-plus booster clicked; initialize resets it to empty so the
		/// first click on a level never counts as a pair.
		/// </summary>
		private string myLastUsedActiveBooster;

		protected override void onCreated()
		{
			base.onCreated();
			clearHoverCollider();
			// Required: setPanelPositionAndSize resizes this child without a null check.
			myTasksBack = getChildByName<Multiline>("TasksBack");

			myTaskTextList = new List<TextObjectTMP>();
			myTaskDelimiterList = new List<MeshAnimatorObject>();
			myTaskLineList = new List<MeshAnimatorObject>();
			// Collects TaskText/TaskDelimiter/TaskLine children by index until any one of the
			// three is missing, so the three lists always have equal length. With children 0 to 3
			// present, each list holds 4 entries.
			for (int i = 0; ; i++)
			{
				TextObjectTMP taskText = getChildByName<TextObjectTMP>("TaskText" + i);
				MeshAnimatorObject taskDeliminter = getChildByName<MeshAnimatorObject>("TaskDelimiter" + i);
				MeshAnimatorObject taskLine = getChildByName<MeshAnimatorObject>("TaskLine" + i);
				if (taskText == null || taskDeliminter == null || taskLine == null)
				{
					break;
				}
				myTaskTextList.Add(taskText);
				myTaskDelimiterList.Add(taskDeliminter);
				myTaskLineList.Add(taskLine);
			}

			// Shared pointer-leave handler that hides the tooltip, used only at runtime.
			VoidDelegate handler = delegate
			{
				if (UnityExtensions.isRuntime())
				{
					hideBonusInfoTooltip();
				}
			};

			for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
			{
				myChangeBonusButtons[i] = getChildByName<NIButtonMesh>("ChangeBonusButton" + i);
				myChangeBonusButtonBacks[i] = getChildByName<MeshAnimatorObject>("ChangeBonusButtonBack" + i);
				myBonuses[i] = getChildByName<MeshAnimatorObject>("Bonus" + i);
				myBonusIcons[i] = getChildByName<MeshAnimatorObject>("BonusIcon" + i);
				myBonusButtons[i] = getChildByName<NIButtonMesh>("BonusButton" + i);
				myBonusButtonsDark[i] = getChildByName<NIButtonMesh>("BonusButtonDark" + i);
				myBonusProgressbars[i] = getChildByName<NIProgressbarMesh>("BonusProgress" + i);
				myBonusMultilineProgressbars[i] = getChildByName<Multiline>("BonusMultilineProgress" + i);
				myBonusActives[i] = getChildByName<MeshAnimatorObject>("BonusActive" + i);
				myBonusTimerBacks[i] = getChildByName<MeshAnimatorObject>("BonusTimerBack" + i);
				myBonusTimers[i] = getChildByName<TextObjectTMP>("TimerText" + i);

                // The leave handler goes on BonusButton when it exists, otherwise on BonusActive,
                // so such a slot must have a BonusActive child.
                if (myBonusButtons[i] != null)
                {
                    myBonusButtons[i].addOnRaycastLeaveDelegate(handler);
                }
                else
                {
                    myBonusActives[i].addOnRaycastLeaveDelegate(handler);
                }
				
				if (myBonusButtonsDark[i] != null)
				{
					myBonusButtonsDark[i].addOnRaycastLeaveDelegate(handler);
				}
			}

			// A single tooltip is built here, raised 0.3 above its default offset, and put on the
			// panel's layer so it renders with the panel.
			myBonusInfoTooltip = BaseObject.createObject<InfoTooltip>();
			myBonusInfoTooltip.myText = "BonusInfoTooltip";
			Vector3 tooltipOffset = myBonusInfoTooltip.myPositionOffset;
			myBonusInfoTooltip.myPositionOffset = tooltipOffset.SetY(tooltipOffset.y + 0.3f);
			myBonusInfoTooltip.setup();
			addChild(myBonusInfoTooltip, Vector3.zero);
			BaseObject.setLayerDeep(myBonusInfoTooltip.transform, gameObject.layer);

			// Started events activate the slot of the booster's group; finished events reset it.
			listenEvents<BoosterEvent>(delegate (BoosterEvent evt) 
			{
				if (evt.isStarted)
				{
					onStartBooster(evt.boosterName);
				}
				else
				{
					onFinishBooster(evt.boosterName);
				}
			}, false);

			listenEvents<HideAllPopupsEvent>(delegate
			{
				hideBonusInfoTooltip();
			}, false);

			// Cancels every queued job on destroy so no tick touches this panel's objects
			// afterwards.
			addDestroyHandler(delegate
			{
				cancelBonusInfoTooltipJobs();
				for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
				{
					if (myBonusProgressJobs[i] != null)
					{
						gameplayProcessor.cancelJob(myBonusProgressJobs[i]);
						myBonusProgressJobs[i] = null;
					}
					if (myBonusTimerJobs[i] != null)
					{
						gameplayProcessor.cancelJob(myBonusTimerJobs[i]);
						myBonusTimerJobs[i] = null;
					}
					if (myBonusMultilineProgressJobs[i] != null)
					{
						gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[i]);
						myBonusMultilineProgressJobs[i] = null;
					}
				}
			}, null);
		}

		/// <summary>
		/// Fills the panel from the current level. If the level object is not a DraculaLevel, only
		/// the layout and the last-used booster are reset.
		/// </summary>
		public void initialize()
		{
			myDraculaLevel = LevelObject.getLevelObject() as DraculaLevel;

			setPanelPositionAndSize();

			if (myDraculaLevel != null)
			{
				int tasksCount = myDraculaLevel.getTasksCount();
				// Task i uses the i-th collected text, delimiter and line, so the level must not
				// have more tasks than the panel has task children.
				for (int i = 0; i < tasksCount; i++)
				{
					Task task = myDraculaLevel.getTask(i);
					TextObjectTMP taskText = myTaskTextList[i];
					taskText.setText(task.getLocalizedName(), string.Empty);
					taskText.setFontStyle(Str.create(task.isComplete() ?
						"BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue" :
						"BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue"));

					myTaskDelimiterList[i].setActive(true);

					MeshAnimatorObject taskLine = myTaskLineList[i];
					taskLine.setActive(task.isComplete());
					// On completion the strike line is centred past the text and scaled to its
					// width plus 0.3. With text width 2.0 and mesh half-width 0.5, the line sits
					// at x 1.25 with scale X 2.3 / 1.0 = 2.3.
					task.setOnChangeStateDelegate(delegate (bool isTaskComplete)
					{
						if (isTaskComplete)
						{
							taskLine.transform.localPosition = taskLine.transform.localPosition.SetX(0.25f + taskText.getTextWidth() / 2);
							taskLine.transform.localScale = taskLine.transform.localScale.SetX((taskText.getTextWidth() + 0.3f) / (2.0f * taskLine.myMeshAnimator.recalculateBounds().extents.x));
							GameObject go = taskLine.getGameObject();
							ITween tween = TweenEffects.zoomEffect(go, true);
							// Rewinding first makes the zoom play from its start each time a task
							// completes.
							tween.rewind();
							TweenEngine.addTween(tween);

						}

						taskLine.setActive(isTaskComplete);

						taskText.setFontStyle(Str.create(isTaskComplete ?
						"BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue" :
						"BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue"));
					});
				}
				// Hides the delimiter after the last task; with 2 tasks, delimiter 2 is switched
				// off.
				if (tasksCount < myTaskDelimiterList.Count)
				{
					myTaskDelimiterList[tasksCount].setActive(false);
				}
				arrangeTasks();

				hideBonusInfoTooltip();

				// First pass resets every slot: hidden, dark button, empty vertical bar, change
				// button enabled, horizontal bar hidden, recharge job cancelled.
				for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
				{
					if (myBonuses[i] != null)
					{
						myBonuses[i].setActive(false);
					}

					setBonusButtonAvailable(i, false);

					if (myBonusProgressbars[i] != null)
					{
						myBonusProgressbars[i].setValue(0);
						myBonusProgressbars[i].setMaxValue(DraculaSourcesConstants.boosterVerticalProgressbarTime);
					}

					if (myChangeBonusButtons[i] != null)
					{
						myChangeBonusButtons[i].setEnabled(true);
					}

					if (myBonusMultilineProgressbars[i] != null)
					{
						myBonusMultilineProgressbars[i].setActive(false);
					}

					if (myBonusProgressJobs[i] != null)
					{
						gameplayProcessor.cancelJob(myBonusProgressJobs[i]);
						myBonusProgressJobs[i] = null;
					}
				}
				// Second pass shows each group that has boosters, bound to the first name in its
				// list, with its recharge bar restarted from zero.
				for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
				{
					List<string> boosters = myDraculaLevel.getBoosterNamesByGroup(i);
					if (boosters != null && boosters.Count > 0)
					{
						initializeBoosterUI(boosters[0]);
						setBonusButtonAvailable(i, false);
						setBoosterActive(i, false);
						restartBonusProgressbar(i);

						// Boosters of groups 1 and 2 are started automatically through a job
						// queued with zero delay rather than by firing the event at once.
						if (i == 1 || i == 2)
						{
							string boosterName = boosters[0];
							gameplayProcessor.queueJob(0, delegate
							{
								eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, true));
							}, "init booster mechanics");
						}
						

						// Slots 3 and 4 pick sequence 2 when the next group has no booster list
						// and sequence 1 otherwise.
						if (i == 3 || i == 4)
						{
							if (myDraculaLevel.getBoosterNamesByGroup(i + 1) == null)
							{
							   myBonuses[i].setSequence(2);
							}
							else
							{
								myBonuses[i].setSequence(1);
							}
						}
					}
				}
				// Restarting the horizontal chain from slot to slot begins with the first slot
				// that has a multiline bar.
				myIsHorizontalProgressbarEnabled = true;
				restartHorizontalProgressbar();
			}
			myLastUsedActiveBooster = string.Empty;
		}

		protected override void onHide()
		{
			hideBonusInfoTooltip();
		}

		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			base.onChangeScreenSize(evt);
			setPanelPositionAndSize();
		}

		/// <summary>
		/// isActive toggles the overlay and sets icon frame 0 (active) or 1 (inactive).
		/// playAnimation plays the overlay at 15 fps, otherwise stops it, and also decides whether
		/// the timer back is visible.
		/// </summary>
		private void setBoosterActive(int index, bool isActive, bool playAnimation = false)
		{
			if (myBonusActives[index] != null)
			{
				myBonusActives[index].setActive(isActive);
				if (playAnimation)
				{
					myBonusActives[index].myMeshAnimator.setCurrentSequenceFPS(15);
					myBonusActives[index].myMeshAnimator.play();
				}
				else
				{
					myBonusActives[index].myMeshAnimator.stop();
				}
			}
			if (myBonusIcons[index] != null)
			{
				myBonusIcons[index].setFrame(isActive ? 0 : 1);
			}
			if (myBonusTimerBacks[index] != null)
			{
				myBonusTimerBacks[index].setActive(playAnimation);
			}
		}

		/// <summary>
		/// Group numbers of 0 or less are ignored. Timed boosters lock the change button and start
		/// a countdown. Groups 3 to 5 are exclusive: starting one pauses and resets the horizontal
		/// chain, darkens all three buttons and deactivates the other two.
		/// </summary>
		private void onStartBooster(string boosterName)
		{
			if (myDraculaLevel != null)
			{
				int group = myDraculaLevel.getBoosterGroup(boosterName);
				if (group > 0)
				{
					setBoosterActive(group, true, true);

					if (myChangeBonusButtons[group] != null && myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
					{
						myChangeBonusButtons[group].setEnabled(false);
					}

					setBonusButtonAvailable(group, false);

					int time = myDraculaLevel.getBoosterTimeInMilliseconds(boosterName);
					if (time > 0)
					{
						restartBonusTimer(group, time);
					}

					if (group >= 3 && group <= 5)
					{
						// The flag is cleared before the restart so the rebuilt bar stays at zero
						// width until onFinishBooster enables ticking again.
						myIsHorizontalProgressbarEnabled = false;
						restartHorizontalProgressbar();
						for (int i = 3; i <= 5; i++)
						{
							setBonusButtonAvailable(i, false);
							if (i != group)
							{
								setBoosterActive(i, false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets a slot after its booster ends. The level-up amulet is consumed: it is removed
		/// from the level and the slot rebinds to the next name in its group.
		/// </summary>
		private void onFinishBooster(string boosterName)
		{
			if (myDraculaLevel != null)
			{
				int group = myDraculaLevel.getBoosterGroup(boosterName);
				if (group > 0)
				{
					if (boosterName == "booster.levelup.amulet")
					{
						hideBonusInfoTooltip();

						// The next name is taken before removal, while the amulet is still in the
						// list. With [wood, levelup] the list wraps to wood; with [levelup] alone
						// it yields levelup, the group becomes empty, and the slot is hidden and
						// the method returns.
						string newName = getNextListValue(boosterName, myDraculaLevel.getBoosterNamesByGroup(group));
						myDraculaLevel.removeBooster(boosterName);
						int size = myDraculaLevel.getBoosterNamesByGroup(group).Count;
						if (size == 0)
						{
							myBonuses[group].setActive(false);
							return;
						}
						boosterName = newName;
						initializeBoosterUI(boosterName);
					}

					setBoosterActive(group, false);

					if (myChangeBonusButtons[group] != null && myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
					{
						myChangeBonusButtons[group].setEnabled(true);
					}

					// The countdown job is cancelled but the field is left set; restartBonusTimer
					// and the destroy handler cancel it again when needed.
					if (myBonusTimerJobs[group] != null)
					{
						gameplayProcessor.cancelJob(myBonusTimerJobs[group]);
					}

					// Right after this restart the value is 0, so the check below is true only
					// when the maximum is also 0; otherwise the recharge job makes the button
					// available later.
					restartBonusProgressbar(group);

					if (isBoosterProgressbarFinished(group))
					{
						setBonusButtonAvailable(group, true);
					}
					else
					{
						setBonusButtonAvailable(group, false);
					}
					// Only resumes ticking; the chain reset in onStartBooster keeps the progress
					// it had when it was reset.
					if (group >= 3 && group <= 5)
					{
						myIsHorizontalProgressbarEnabled = true;
					}
				}
			}
		}

		/// <summary>
		/// False when the slot has no vertical bar.
		/// </summary>
		private bool isBoosterProgressbarFinished(int index)
		{
			return myBonusProgressbars[index] != null && myBonusProgressbars[index].getValue() == myBonusProgressbars[index].getMaxValue();
		}

		/// <summary>
		/// Also cancels pending show and hide jobs, so a delayed show cannot reopen the tooltip.
		/// </summary>
		private void hideBonusInfoTooltip()
		{
			cancelBonusInfoTooltipJobs();
			if (myBonusInfoTooltip != null)
			{
				myBonusInfoTooltip.setActive(false);
			}
		}

		private void cancelBonusInfoTooltipJobs()
		{
			if (myShowBonusInfoTooltipJob != null)
			{
				gameplayProcessor.cancelJob(myShowBonusInfoTooltipJob);
				myShowBonusInfoTooltipJob = null;
			}

			if (myHideBonusInfoTooltipJob != null)
			{
				gameplayProcessor.cancelJob(myHideBonusInfoTooltipJob);
				myHideBonusInfoTooltipJob = null;
			}
		}

		/// <summary>
		/// Binds a slot to one booster: shows it, attaches a hover tooltip, a click listener and a
		/// change listener, and swaps the icon. Called again whenever the booster in a slot
		/// changes.
		/// </summary>
		private void initializeBoosterUI(string boosterName)
		{
			int group = myDraculaLevel.getBoosterGroup(boosterName);
			if (group > 0)
			{
				MeshAnimatorObject bonus = myBonuses[group];
				bonus.setActive(true);

				VoidDelegate raycastEnterDelegate = delegate
				{
					if (UnityExtensions.isRuntime())
					{
						// Hovering waits 200 ms before showing the tooltip with the text key
						// "%<name>_desc%", then hides it after boosterInfoPopupLifetime.
						int time = 200;
						if (time >= 0)
						{
							myShowBonusInfoTooltipJob = gameplayProcessor.queueJob(time, delegate
							{
								// Returns if the panel is no longer alive when the delay ends.
								if (!isAlive())
								{
									return;
								}
								// Cancels the previous hide job so it cannot cut the new tooltip
								// short.
								cancelBonusInfoTooltipJobs();
								myBonusInfoTooltip.initialize("%" + boosterName + "_desc%", bonus);
								myBonusInfoTooltip.setActive(true);

								myHideBonusInfoTooltipJob = gameplayProcessor.queueJob(DraculaSourcesConstants.boosterInfoPopupLifetime, delegate
								{
									hideBonusInfoTooltip();
								}, "HideBonusInfoTooltipJob");

							}, "ShowBonusInfoTooltipJob");
						}
					}
				};

				if (myBonusButtonsRaycastEnterDelegates[group] != null)
				{
					myBonusButtons[group].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[group]);
					myBonusButtonsDark[group].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[group]);
					myBonusActives[group].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[group]);
				}

				// The enter delegate goes on the same object that got the leave handler in
				// onCreated: BonusButton if present, else BonusActive.
				if (myBonusButtons[group] != null)
				{
					if (myBonusButtonsRaycastEnterDelegates[group] != null)
					{
						myBonusButtons[group].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[group]);
					}
					myBonusButtons[group].addOnRaycastEnterDelegate(raycastEnterDelegate);
					myBonusButtonsRaycastEnterDelegates[group] = raycastEnterDelegate;
				}
				else
				{
					if (myBonusActivesRaycastEnterDelegates[group] != null)
					{
						myBonusActives[group].removeOnRaycastEnterDelegate(myBonusActivesRaycastEnterDelegates[group]);
					}
					myBonusActives[group].addOnRaycastEnterDelegate(raycastEnterDelegate);
					myBonusActivesRaycastEnterDelegates[group] = raycastEnterDelegate;
				}
				
				if (myBonusButtonsDark[group] != null)
				{
					if (myBonusButtonsDarkRaycastEnterDelegates[group] != null)
					{
						myBonusButtonsDark[group].removeOnRaycastEnterDelegate(myBonusButtonsDarkRaycastEnterDelegates[group]);
					}
					myBonusButtonsDark[group].addOnRaycastEnterDelegate(raycastEnterDelegate);
					myBonusButtonsDarkRaycastEnterDelegates[group] = raycastEnterDelegate;
				}

				// Clearing listeners first keeps repeated binds from stacking click handlers; the
				// new listener uses this call's booster name.
				if (myBonusButtons[group] != null)
				{
					myBonusButtons[group].removeAllListeners();
					myBonusButtons[group].addListener(delegate (NIButtonBaseMesh b)
					{
						// Clicks count only while the button shows the usable resource.
						if (isBonusButtonAvailable(b))
						{
							eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, true));

							//[log used.activebooster]
							//[each]Since the first changing use it by using the boost 10times-activate 10times used.activebooster10.onlevel
							//[each]Since changing the other boost counts +1 used.activeboosterspair.onlevel
							if (group > 2)
							{
								// Each use in groups above 2 raises the total; once it reaches 10,
								// every further use also raises the 10 counter (uses 10 and 11
								// each add 1, use 9 adds none). Using a different booster than the
								// last one raises the pair counter.
								CalcVarBase usedAboostsCount = logicManager.getVariable(strUsedActivebooster);
								usedAboostsCount.inc(1);
								if (TypeConvert.asInt(usedAboostsCount.getValue()) >= 10)
								{
									logicManager.getVariable(str_used_activebooster10_onlevel).inc(1);
								}
								if (myLastUsedActiveBooster.isValidString() && myLastUsedActiveBooster != boosterName)
								{
									logicManager.getVariable(str_used_activeboosterspair_onlevel).inc(1);
								}
								myLastUsedActiveBooster = boosterName;
							}
						}
					});
				}

				// The change button and its back are shown only when the group holds more than one
				// booster.
				List<string> boostersInGroup = myDraculaLevel.getBoosterNamesByGroup(group);
				if (myChangeBonusButtons[group] != null)
				{
					myChangeBonusButtons[group].setActive(boostersInGroup.Count > 1);

					if (boostersInGroup.Count > 1)
					{
						myChangeBonusButtons[group].removeAllListeners();
						myChangeBonusButtons[group].addListener(delegate (NIButtonBaseMesh b)
						{
							hideBonusInfoTooltip();
							// Cycles to the next name and wraps, so with [a, b, c] and current c
							// the slot moves to a. Boosters with no duration are swapped at once
							// by finishing the old one and starting the new one.
							string newBoosterName = getNextListValue(boosterName, boostersInGroup);
							initializeBoosterUI(newBoosterName);

							if (myDraculaLevel.getBoosterTimeInMilliseconds(newBoosterName) == 0)
							{
								eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, false));
								eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(newBoosterName, true));
							}
						});
					}
				}

				if (myChangeBonusButtonBacks[group] != null)
				{
					myChangeBonusButtonBacks[group].setActive(boostersInGroup.Count > 1);
				}

				// Keeps the current frame so the active or inactive look survives the mesh swap.
				if (myBonusIcons[group] != null)
				{
					int active = myBonusIcons[group].getFrame();
					myBonusIcons[group].setMesh(getBonusIcon(boosterName));
					myBonusIcons[group].setFrame(active);
				}
			}
		}

		/// <summary>
		/// Shows whole seconds by integer division: 15500 ms shows 15, then a repeating 1-second
		/// job counts down and stops changing the text at 0. The job keeps running until it is
		/// cancelled.
		/// </summary>
		private void restartBonusTimer(int group, int timeInMilliseconds)
		{
			if (myBonusTimerJobs[group] != null)
			{
				gameplayProcessor.cancelJob(myBonusTimerJobs[group]);
			}
			if (myBonusTimerBacks[group] != null)
			{
				myBonusTimerBacks[group].setActive(true);
			}
			if (myBonusTimers[group] != null)
			{
				int time = timeInMilliseconds / 1000;
				myBonusTimers[group].setText(time.ToString(), string.Empty);
				myBonusTimerJobs[group] = gameplayProcessor.queueJob(1000, delegate
				{
					--time;
					if (time >= 0)
					{
						myBonusTimers[group].setText(time.ToString(), string.Empty);
					}
				}, "UpdateBoosterTimerJob" + group.ToString(), true);
			}
		}

		/// <summary>
		/// Refills the vertical bar in 20 steps of boosterVerticalProgressbarTime / 20. With 10000
		/// the bar gains 500 every 500 ms and is full after 20 ticks.
		/// </summary>
		private void restartBonusProgressbar(int group)
		{
			if (myBonusProgressbars[group] != null)
			{
				myBonusProgressbars[group].setValue(0);
				myBonusProgressbars[group].setMaxValue(DraculaSourcesConstants.boosterVerticalProgressbarTime);

				if (myBonusProgressJobs[group] != null)
				{
					gameplayProcessor.cancelJob(myBonusProgressJobs[group]);
				}

				int deltaTime = DraculaSourcesConstants.boosterVerticalProgressbarTime / 20;

				myBonusProgressJobs[group] = gameplayProcessor.queueJob(deltaTime, delegate
				{
					float width = myBonusProgressbars[group].getValue() + deltaTime;
					myBonusProgressbars[group].setValue(width);
					if (width >= myBonusProgressbars[group].getMaxValue())
					{
						gameplayProcessor.cancelJob(myBonusProgressJobs[group]);
						myBonusProgressJobs[group] = null;
						// When full, the button lights only if no booster of that group is still
						// running; otherwise onFinishBooster decides.
						if (myDraculaLevel != null && !myDraculaLevel.isBoosterInProgress(group))
						{
							setBonusButtonAvailable(group, true);
						}
					}
				}, "BonusProgressJob" + group, true);
			}
		}

		/// <summary>
		/// Clears the claim so the first slot with a multiline bar becomes the filling one and the
		/// others are hidden.
		/// </summary>
		private void restartHorizontalProgressbar()
		{
			myActiveBonusMultilineProgressbarIndex = 0;
			for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
			{
				restartBonusMultilineProgressbar(i);
			}
		}

		/// <summary>
		/// Only one slot's horizontal bar fills at a time. Each slot's fill time is its share of
		/// the total width, and when it is full the next slot's bar starts.
		/// </summary>
		private void restartBonusMultilineProgressbar(int index)
		{
			if (myBonusMultilineProgressbars[index] != null)
			{
				if (myActiveBonusMultilineProgressbarIndex > 0 && myActiveBonusMultilineProgressbarIndex != index)
				{
					myBonusMultilineProgressbars[index].setActive(false);
					if (myBonusMultilineProgressJobs[index] != null)
					{
						gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[index]);
						myBonusMultilineProgressJobs[index] = null;
					}
					return;
				}
				myActiveBonusMultilineProgressbarIndex = index;
				myBonusMultilineProgressbars[index].setActive(true);
				myBonusMultilineProgressbars[index].setPartWidth(2, 0);
				myBonusMultilineProgressbars[index].applyModifications();

				if (myBonusMultilineProgressJobs[index] != null)
				{
					gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[index]);
				}

				float tickTime = 100;
				float maxWidth = getBonusMultilineProgressbarWidth(index);
				// The total width is 0.86 + 0.4 + 0.4 = 1.66. If boosterHorizontalProgressbarTime
				// were 16600, slot 3 would take 8600 ms, or 86 ticks of 100 ms, gaining 0.01 each.
				float time = DraculaSourcesConstants.boosterHorizontalProgressbarTime * maxWidth / getBonusMultilineProgressbarFullWidth();
				float deltaWidth = getBonusMultilineProgressbarWidth(index) / (time / tickTime);
				int i = index;
				myBonusMultilineProgressJobs[index] = gameplayProcessor.queueJob((int)tickTime, delegate
				{
					// While paused the job keeps repeating but changes nothing.
					if (!myIsHorizontalProgressbarEnabled)
					{
						return;
					}
					if (myBonusMultilineProgressbars[i] != null)
					{
						float width = myBonusMultilineProgressbars[i].getPartWidth(2);
						float newWidth = Mathf.Clamp(width + deltaWidth, 0, maxWidth);
						myBonusMultilineProgressbars[i].setPartWidth(2, newWidth);
						myBonusMultilineProgressbars[i].applyModifications();
						// A full bar lights its button, releases the claim and starts the next
						// slot, so the chain runs 3, 4, 5. It stops at a slot with no multiline
						// bar or at the last index.
						if (newWidth >= maxWidth)
						{
							gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[i]);
							myBonusMultilineProgressJobs[i] = null;

							setBonusButtonAvailable(i, true);

                            if (i <= DraculaSourcesConstants.boostersCount - 1)
							{
								myActiveBonusMultilineProgressbarIndex = 0;
								restartBonusMultilineProgressbar(i + 1);
							}
						}
					}
				}, "BonusProgressJob" + index, true);
			}
		}

		/// <summary>
		/// Returns the element after currentValue, wrapping to the first; an absent value also
		/// yields the first. An empty list makes values[0] throw ArgumentOutOfRangeException.
		/// </summary>
		private string getNextListValue(string currentValue, List<string> values)
		{
			int index = values.IndexOf(currentValue);
			if (index >= 0 && index < values.Count - 1)
			{
				return values[index + 1];
			}
			return values[0];
		}

		/// <summary>
		/// Unlisted booster names fall back to the work icon.
		/// </summary>
		private Str getBonusIcon(string bonusName)
		{
			switch (bonusName)
			{
				case "booster.wood.amulet":
					return str_icobonuswood;
				case "booster.stone.amulet":
					return str_icobonusstone;
				case "booster.runspeed.amulet":
					return str_icobonusrun;
				case "booster.jobspeed.amulet":
					return str_icobonuswork;
				case "booster.levelup.amulet":
					return str_icobonusupgrade;
				case "booster.gather.amulet":
					return str_icobonustornado;
				case "booster.produce.amulet":
					return str_icobonusbag;
				case "booster.productionspeed.amulet":
					return str_icobonushouse;
				case "booster.worker.runspeed.amulet":
					return str_icobonusfastrun;
				case "booster.worker.jobspeed.amulet":
					return str_icobonusfastwork;
				case "booster.worker.add.amulet":
					return str_icobonusworkerplus;
			}
			return str_icobonuswork;
		}

		/// <summary>
		/// Only slots 3 to 5 have horizontal bars; every other index has width 0 and adds nothing
		/// to the total.
		/// </summary>
		private float getBonusMultilineProgressbarWidth(int index)
		{
			switch (index)
			{
				case 3:
					return 0.86f;
				case 4:
					return 0.4f;
				case 5:
					return 0.4f;
			}
			return 0;
		}

		private float getBonusMultilineProgressbarFullWidth()
		{
			float width = 0;
			for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
			{
				width += getBonusMultilineProgressbarWidth(i);
			}
			return width;
		}

		/// <summary>
		/// Shows the bright button when available and the dark one otherwise. Becoming available
		/// also marks the slot active and fires BoosterAvailableEvent; becoming unavailable leaves
		/// the active state unchanged.
		/// </summary>
		private void setBonusButtonAvailable(int index, bool isAvailable)
		{
			if (myBonusButtons[index] != null)
			{
				myBonusButtons[index].setActive(isAvailable);
			}
			if (myBonusButtonsDark[index] != null)
			{
				myBonusButtonsDark[index].setActive(!isAvailable);
			}
			
			if (isAvailable)
			{
				setBoosterActive(index, isAvailable);
				eventRouter.fireEvent(new BoosterAvailableEvent());
			}
		}

		private bool isBonusButtonAvailable(NIButtonBaseMesh button)
		{
			return button.getResName() == str_dpbonusbtn1;
		}

		/// <summary>
		/// Moves delimiter i to the right edge of text i-1; text 0 at x 0.5 with width 3 puts
		/// delimiter 1 at 3.5. Delimiter 0 and the texts keep their positions.
		/// </summary>
		private void arrangeTasks()
		{
			if (myTaskTextList.Count > 1)
			{
				for (int i = 1; i < myTaskTextList.Count; i++)
				{
					if (myTaskDelimiterList.Count > i)
					{
						MeshAnimatorObject taskDelimiter = myTaskDelimiterList[i];
						TextObjectTMP taskText = myTaskTextList[i - 1];

						taskDelimiter.transform.localPosition = taskDelimiter.transform.localPosition.SetX(taskText.transform.localPosition.x + taskText.getTextWidth());
					}
					else
					{
						return;
					}
				}
			}
		}

		private void setPanelPositionAndSize()
		{
			// Stretches the task back to the 16:9 bounds minus 3.36 on each side; a max X of 8.0
			// gives (8.0 - 3.36) * 2 = 9.28.
			float width = (CameraUtils.getMaxX16x9() - 3.36f) * 2f;

			myTasksBack.setPartWidth(2, width);
			myTasksBack.applyModifications();
			myTasksBack.transform.position = myTasksBack.transform.position.SetX(-myTasksBack.getWindowWidth() / 2);
			
			// Slots 1 and 2 are pinned to the left edge and slots 6 and 7 to the right, keeping
			// the spacing they had between them, so Bonus1, 2, 6 and 7 must exist.
			float boosterInterval = myBonuses[2].transform.position.x - myBonuses[1].transform.position.x;
			myBonuses[1].transform.position = myBonuses[1].transform.position.SetX(CameraUtils.getMinX16x9() + 1.78f);
			myBonuses[2].transform.position = myBonuses[1].transform.position.SetX(myBonuses[1].transform.position.x + boosterInterval);

			boosterInterval = myBonuses[7].transform.position.x - myBonuses[6].transform.position.x;
			myBonuses[7].transform.position = myBonuses[7].transform.position.SetX(CameraUtils.getMaxX16x9() - 2.04f);
			myBonuses[6].transform.position = myBonuses[6].transform.position.SetX(myBonuses[7].transform.position.x - boosterInterval);

			if (myDraculaLevel != null)
			{
				// Counts groups 3, 4, 5 only as an unbroken run from 3; with boosters in groups 3
				// and 5 but not 4, the count is 1, and that count picks the local X layout below.
				int groupWarriorsCount = 0;
				if (myDraculaLevel.getBoostersAmountInGroup(3) > 0)
				{
					++groupWarriorsCount;

					if (myDraculaLevel.getBoostersAmountInGroup(4) > 0)
					{
						++groupWarriorsCount;

						if (myDraculaLevel.getBoostersAmountInGroup(5) > 0)
						{
							++groupWarriorsCount;
						}
					}
				}

				switch (groupWarriorsCount)
				{
					case 1:
						myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(0.4f + 0.03f);
						break;
					case 2:
						myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(-0.19f);
						myBonuses[4].transform.localPosition = myBonuses[4].transform.localPosition.SetX(0.9f + 0.14f);
						break;
					case 3:
						myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(-0.7f - 0.1f);
						myBonuses[4].transform.localPosition = myBonuses[4].transform.localPosition.SetX(0.4f + 0.03f);
						myBonuses[5].transform.localPosition = myBonuses[5].transform.localPosition.SetX(1.5f + 0.16f);
						break;
				}
			}
		}
	}
}
