/*
 * Shows a floating info popup for the level entity under the pointer: its localized name, an
 * optional description, and up to two rows of resource icons with amounts, taken from the entity's
 * "queueForWork" cost and its "returnedToBase" variable changes. Hover, removal and level events
 * decide when showPopup or hidePopup runs. Both schedule delayed jobs rather than acting at once.
 * The show job rebuilds the content in updatePopupInfo, which sizes the background in
 * setBackSizeAndTextPosition and places the window above the entity, clamped to the camera view.
 * It then starts the scale and jump tweens. The state shared across these steps is myLastEntity,
 * the three job handles, the tweens and the per-resource colour jobs; cancelJobs and cleanUp clear
 * pending work so that stale callbacks cannot redraw the popup.
 */
namespace dracula.ui
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using ni;
	using ni.ui;
	using ni.value;
	using ni.tween.ease;
	using ni.utils.str;
	using ni.utils.math;
	using ni.events;
	using ni.game;
	using ni.ee;
	using ni.ee.components;
	using ni.leveleditor;
	using ni.camera;
	using ni.@async;
	using ni.utils.calc;
	using ni.game.based;
	using ni.tween;
	using ni.game.based.text;
	using ni.game.logic.features;
	using ni.game.logic.actions;
	using dracula.logic;

	public class LevelInfoPopup : UIWindowBase
	{
		/// <summary>
		/// Number of resource rows. Child containers are looked up as "LineContainer0" and
		/// "LineContainer1", so this count must match the window's children.
		/// </summary>
		private const int linesCount = 2;
		/// <summary>
		/// Slots per row. Each slot has "ResIcon{j}", "ResMultText{j}" and "ResCount{j}" children;
		/// resources past this count are not shown.
		/// </summary>
		private const int maxResourcesInLineCount = 6;

		private NIContainer[] myLineContainers = new NIContainer[linesCount];
		private TextObjectTMP[] myLineLabels = new TextObjectTMP[linesCount];
		private MeshAnimatorObject[,] myResIcons = new MeshAnimatorObject[linesCount, maxResourcesInLineCount];
		private TextObjectTMP[,] myResMults = new TextObjectTMP[linesCount, maxResourcesInLineCount];
		private TextObjectTMP[,] myResCounts = new TextObjectTMP[linesCount, maxResourcesInLineCount];

		/// <summary>
		/// Entity the popup currently describes, or null. It is compared by reference in the
		/// hover-leave and removal handlers to decide whether to hide.
		/// </summary>
		private Entity myLastEntity;
		private TextObjectTMP myInfoPopupLabel;
		private TextObjectTMP myDescriptionText;
		private Multiline myMultilineBack;
		/// <summary>
		/// Repeating jobs that recolour cost amounts. They must be cancelled whenever the rows are
		/// refilled or the window hides, or they keep writing to text objects that now show other
		/// data.
		/// </summary>
		private List<FunctionJob> myResColorUpdaters;
		/// <summary>
		/// Scale captured at creation and restored before each show animation, so a tween cut off
		/// midway doesn't leave the next show starting from a shrunken scale.
		/// </summary>
		private Vector3 myLocalScale;
		private ITween myShowTween1;
		private ITween myShowTween2;
		/// <summary>
		/// Repeating alpha pulse on the label, created only by the position-based showPopup.
		/// </summary>
		private ITween myShowTween3;
		private FunctionJob myHideLevelInfoPopupJob;
		private FunctionJob myShowLevelInfoPopupJob;
		private FunctionJob myUpdateInfoPopupJob;

		/// <summary>
		/// Checked only by the entity overload of showPopup; the position overload ignores it.
		/// </summary>
		private bool myIsShowEnabled;
		/// <summary>
		/// Hover and removal handlers do nothing unless this is set. It is true after a level load
		/// outside editor mode and false after unload.
		/// </summary>
		private bool myListenEvents;

		private static readonly Str strSpot = Str.create("spot");
		private static readonly Str str_ObjectSelectorHover = Str.create("ObjectSelectorHover");

		private static readonly Str str_queueForWork = Str.create("queueForWork");
		private static readonly Str str_returnedToBase = Str.create("returnedToBase");
		private static readonly Str str_changeVariables = Str.create("changeVariables");

		//---------------------------------------------------------------------
		protected override void onCreated()
		{
			base.onCreated();
			myInfoPopupLabel = getChildByName<TextObjectTMP>("Label");
			myDescriptionText = getChildByName<TextObjectTMP>("DescriptionText");
			myMultilineBack = getChildByName<Multiline>("MultilineBack");

			myResColorUpdaters = new List<FunctionJob>();
			myLocalScale = getGameObject().transform.localScale;
			for (int i = 0; i < linesCount; i++)
			{
				myLineContainers[i] = getChildByName<NIContainer>("LineContainer" + i);
				myLineLabels[i] = myLineContainers[i].getChildByName<TextObjectTMP>("Text0");
				for (int j = 0; j < maxResourcesInLineCount; j++)
				{
					myResIcons[i, j] = myLineContainers[i].getChildByName<MeshAnimatorObject>("ResIcon" + j);
					myResMults[i, j] = myLineContainers[i].getChildByName<TextObjectTMP>("ResMultText" + j);
					myResCounts[i, j] = myLineContainers[i].getChildByName<TextObjectTMP>("ResCount" + j);
				}
			}

			// Outside editor mode, a level load turns popups on; cleanUp drops any entity, jobs
			// and tweens left from the previous level.
			listenEvents<LevelLoadedEvent>(evt =>
			{
				enablePopup(!Core.EDITOR_MODE);
				cleanUp();
				myListenEvents = !Core.EDITOR_MODE;
			});

			listenEvents<LevelUnLoadedEvent>(evt =>
			{
				cleanUp();
				myListenEvents = false;
			});

			// Spot objects and entities without a NameComponent are skipped. The hover selector is
			// added even when showPopup returns early because popups are disabled.
			listenEvents<EntityHoverEnterEvent>(evt =>
			{
				DraculaLevel level = LevelObject.getLevelObject() as DraculaLevel;
				if (myListenEvents && level != null && level.isGameplayStarted() && evt.entity != null)
				{
					NameComponent nameComp = evt.entity.getComponent<NameComponent>(NameComponent.index);
					if (nameComp != null && nameComp.GameObjectType != strSpot)
					{
						showPopup(evt.entity);
						processEnterHover(evt.entity);
					}
				}
			});

			listenEvents<EntityHoverLeaveEvent>(evt =>
			{
				DraculaLevel level = LevelObject.getLevelObject() as DraculaLevel;
				if (myListenEvents && level != null && level.isGameplayStarted() && evt.entity != null)
				{
					// The popup hides only when the pointer leaves the entity it shows, but the
					// hover selector is removed for any entity left.
					if (myLastEntity == evt.entity)
					{
						hidePopup();
					}
					processLeaveHover(evt.entity);
				}
			});

			// A removed entity is hidden at once with a forced hide rather than after the timeout.
			// While DraculaBootManager.myWaitForFirstClick is set, this handler does nothing.
			listenEvents<EntityRemovedEvent>(evt =>
			{
				if (myListenEvents && !DraculaBootManager.myWaitForFirstClick)
				{
					if (myLastEntity == evt.myEntity)
					{
						hidePopup(true);
					}
					processLeaveHover(evt.myEntity);
				}
			});


			listenEvents<HideAllPopupsEvent>(evt =>
			{
				hidePopup(true);
			});

			listenEvents<SuppressLevelPopupsEvent>(evt =>
			{
				enablePopup(!evt.isSuppressed);
			});

			listenEvents<WaitForFirstClickChangedEvent>(evt =>
			{
				if (!Core.EDITOR_MODE)
				{
					if (evt.waitForFirstClick)
					{
						// The prompt is placed at x 0 and at 0.1666 times the camera's minimum y;
						// the position overload then clamps both coordinates.
						showPopup(new Vector2(0f, CameraUtils.getMinY() * 0.1666f), "%CLICK_TO_CONTINUE%");
					}
					else
					{
						hidePopup(true);
					}
				}
			});

			addDestroyHandler(() =>
			{
				cleanUp();
			});
		}

		/// <summary>
		/// Shared reset for level load, unload and destruction; it also nulls the entity, so a show
		/// job already queued returns without drawing.
		/// </summary>
		private void cleanUp()
		{
			myLastEntity = null;
			cancelJobs();
			destroyTweens();
			cancelResColorUpdaters();
		}

		private void processEnterHover(Entity entity)
		{
			ObjectSelector.addObjectSelector(str_ObjectSelectorHover, entity);
		}

		private void processLeaveHover(Entity entity)
		{
			ObjectSelector.removeObjectSelector(str_ObjectSelectorHover, entity);
		}

		protected override void onShow()
		{
		}

		protected override void onHide()
		{
			cancelResColorUpdaters();
		}

		public void enablePopup(bool isEnabled)
		{
			myIsShowEnabled = isEnabled;
		}

		/// <summary>
		/// Pending jobs are cancelled first, so a queued show cannot bring the popup back after a
		/// hide. A non-forced hide waits levelInfoPopupHideTimeout; a showPopup call before then
		/// cancels it.
		/// </summary>
		public void hidePopup(bool forcedHide = false)
		{
			cancelJobs();
			if (forcedHide)
			{
				hideNow();
				myLastEntity = null;
			}
			else
			{
				myHideLevelInfoPopupJob = Core.gameplayProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupHideTimeout, () =>
				{
					hideNow();
					myLastEntity = null;
				}, "HideLevelInfoPopupJob", false);
			}
		}

		/// <summary>
		/// Shows a fixed label with no resource rows, sized as zero lines. It uses
		/// Core.jobProcessor, and createShowTweens(false), where entity popups use the gameplay
		/// processor.
		/// </summary>
		public void showPopup(Vector2 position, string label)
		{
			myInfoPopupLabel.setText(label);
			myDescriptionText.setText(string.Empty);
			for (int i = 0; i < myLineContainers.Length; i++)
			{
				myLineContainers[i].setActive(false);
			}
			setBackSizeAndTextPosition(0, 0);

			transform.position = new Vector3(
				clampX(position.x),
				clampY(position.y),
				transform.position.z);

			myShowLevelInfoPopupJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupShowTimeout, () =>
			{
				hideNow();
				showNow();
				createShowTweens(false);
				// The label alpha goes from 1 to 0.6 with ease-in and back to 1 with ease-out,
				// repeating until destroyTweens destroys it.
				myShowTween3 = new TweenChain(new ITween[] {
					new Tween(1f, 1f, 0.6f, EaseExponential.easeIn, value => myInfoPopupLabel.setAlpha((float)value)),
					new Tween(1f, 0.6f, 1f, EaseExponential.easeOut, value => myInfoPopupLabel.setAlpha((float)value)),
				}).repeatable(true);
				TweenEngine.addTween(myShowTween3);
			}, "ShowLevelInfoPopupJob", false);
		}

		public void showPopup(Entity entity)
		{
			if (!myIsShowEnabled)
			{
				return;
			}
			cancelJobs();

			// Hovering the same entity again refreshes the content in place instead of replaying
			// the delayed show and its animation.
			if (myLastEntity != null && (myLastEntity == entity))
			{
				updatePopupInfo();
				return;
			}
			myLastEntity = entity;

			// hideNow runs first so the window is reset before showNow, and the null check skips
			// drawing if the entity was cleared before the delay ended.
			myShowLevelInfoPopupJob = Core.gameplayProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupShowTimeout, () =>
			{
				hideNow();

				if (myLastEntity == null)
				{
					return;
				}

				// доступность свойств объекта может изменяться в процессе игры
				myUpdateInfoPopupJob = Core.gameplayProcessor.queueJob(3000, () =>
				{
					updatePopupInfo();
				}, "UpdateInfoPopupJob", true);

				updatePopupInfo();
				showNow();
				createShowTweens();
			}, "ShowLevelInfoPopupJob", false);
		}

		/// <summary>
		/// Old tweens are destroyed and the stored scale restored before new ones are added. The
		/// flag is passed through to TweenEffects unchanged.
		/// </summary>
		private void createShowTweens(bool useGameplayTime = true)
		{
			destroyTweens();

			var go = getGameObject();
			go.transform.localScale = myLocalScale;

			myShowTween1 = TweenEffects.showPopupScaleTween(go, useGameplayTime);
			TweenEngine.addTween(myShowTween1);

			myShowTween2 = TweenEffects.showPopupJumpTween(go, useGameplayTime);
			TweenEngine.addTween(myShowTween2);
		}

		/// <summary>
		/// Destroying the pulse tween midway could leave the label partly transparent, so alpha is
		/// reset to 1.
		/// </summary>
		private void destroyTweens()
		{
			if (myShowTween1 != null)
			{
				myShowTween1.destroy();
			}
			if (myShowTween2 != null)
			{
				myShowTween2.destroy();
			}
			if (myShowTween3 != null)
			{
				myShowTween3.destroy();
				myInfoPopupLabel.setAlpha(1f);
			}
		}

		private void cancelResColorUpdaters()
		{
			for (int i = 0; i < myResColorUpdaters.Count; i++)
			{
				Core.gameplayProcessor.cancelJob(myResColorUpdaters[i]);
			}
			myResColorUpdaters.Clear();
		}

		/// <summary>
		/// The show job is cancelled on both processors because the two showPopup overloads queue
		/// it on different ones.
		/// </summary>
		private void cancelJobs()
		{
			if (myHideLevelInfoPopupJob != null)
			{
				Core.gameplayProcessor.cancelJob(myHideLevelInfoPopupJob);
				myHideLevelInfoPopupJob = null;
			}
			if (myShowLevelInfoPopupJob != null)
			{
				Core.jobProcessor.cancelJob(myShowLevelInfoPopupJob);
				Core.gameplayProcessor.cancelJob(myShowLevelInfoPopupJob);
				myShowLevelInfoPopupJob = null;
			}
			if (myUpdateInfoPopupJob != null)
			{
				Core.gameplayProcessor.cancelJob(myUpdateInfoPopupJob);
				myUpdateInfoPopupJob = null;
			}
		}

		/// <summary>
		/// Rows are filled in order, so if there is no cost the "provides" row goes into container
		/// 0. For example, a cost of 3 resources and 2 returned variables give maxResourcesCount 3
		/// and usedLinesCount 2.
		/// </summary>
		public void updatePopupInfo()
		{
			cancelResColorUpdaters();

			for (int i = 0; i < linesCount; i++)
			{
				myLineContainers[i].setActive(false);
			}

			myDescriptionText.setText(string.Empty);

			// With no entity the label is cleared. Without a TransformDataComponent the method
			// returns before the label or background are updated.
			if (myLastEntity == null)
			{
				myInfoPopupLabel.setText("");
				return;
			}

			TransformDataComponent transformData = myLastEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			if (transformData == null)
			{
				return;
			}

			int maxResourcesCount = 0;
			int usedLinesCount = 0;

			// our label
			GameObjectDescriptorComponent gameObjectDescr = myLastEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			if (gameObjectDescr != null)
			{
				var featureQueueForWork = gameObjectDescr.myGameObjectDescriptor.getFeature(str_queueForWork);
				if (featureQueueForWork != null)
				{
					// Only the cost row passes checkIsEnoughResources, so only required amounts
					// are coloured against the player's current amounts.
					List<CalcVarBase> cost = gameObjectDescr.myGameObjectDescriptor.getFeature(str_queueForWork).getCost();
					if (cost.Count > 0)
					{
						maxResourcesCount = cost.Count;
						myLineContainers[usedLinesCount].setActive(true);
						fillLine(usedLinesCount, "%RESOURCES_REQUIRED%", cost, true);
						usedLinesCount++;
					}

					// The description comes only from the queueForWork feature; otherwise it is
					// left empty.
					myDescriptionText.setText(featureQueueForWork.getDescription());
				}

				var featureReturnedToBase = gameObjectDescr.myGameObjectDescriptor.getFeature(str_returnedToBase);
				if (featureReturnedToBase != null)
				{
					ActionBase changeVariablesBase = featureReturnedToBase.getActionByType(str_changeVariables);
					var changeVariables = changeVariablesBase as ChangeVariablesAction;
					if (changeVariablesBase != null)
					{
						List<CalcVarBase> toBase = changeVariables.myVariables;
						if (toBase.Count > 0)
						{
							maxResourcesCount = Math.Max(maxResourcesCount, toBase.Count);
							myLineContainers[usedLinesCount].setActive(true);
							fillLine(usedLinesCount, "%RESOURCES_PROVIDES%", toBase);
							usedLinesCount++;
						}
					}
				}

				// The name is set before setBackSizeAndTextPosition, which measures the label's
				// text width.
				myInfoPopupLabel.setText(gameObjectDescr.myGameObjectDescriptor.getLocalizedName());
			}
			else
			{
				myInfoPopupLabel.setText("");
			}

			setBackSizeAndTextPosition(maxResourcesCount, usedLinesCount);

			// position
			Vector3 pos = transformData.positionAsVector3();
			MeshAnimatorComponent myComp = myLastEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (myComp != null)
			{
				float y = pos.y + myMultilineBack.getWindowHeight() + myComp.meshAnimator.recalculateBounds().extents.y + DraculaSourcesConstants.levelInfoPopupOffsetY;
				transform.position = new Vector3(
					clampX(pos.x),
					clampY(y),
					transform.position.z);
			}
			else
			{
				float y = pos.y + myMultilineBack.getWindowHeight() + DraculaSourcesConstants.levelInfoPopupOffsetY;
				transform.position = new Vector3(
					clampX(pos.x),
					clampY(y),
					transform.position.z);
			}
		}

		/// <summary>
		/// Keeps the popup's x at least half a background width inside both camera edges. With a
		/// right edge at 10 and a width of 4, x is capped at 8. If the background is wider than the
		/// view, the left limit applies last and wins.
		/// </summary>
		private float clampX(float x)
		{
			float tmpX = Mathf.Min(x, CameraUtils.getRightTopPoint().x - myMultilineBack.getWindowWidth() / 2f);
			tmpX = Mathf.Max(tmpX, CameraUtils.getLeftTopPoint().x + myMultilineBack.getWindowWidth() / 2f);
			return tmpX;
		}

		/// <summary>
		/// Only the top edge is enforced; there is no lower bound.
		/// </summary>
		private float clampY(float y)
		{
			return Mathf.Min(y, CameraUtils.getRightTopPoint().y);
		}

		/// <summary>
		/// Fills one row slot by slot and hides the slots beyond resources.Count. The loop stops at
		/// the first slot that lacks any of its three child objects.
		/// </summary>
		private void fillLine(int lineIndex, string lineLabel, List<CalcVarBase> resources, bool checkIsEnoughResources = false)
		{
			NIContainer myLineContainer = myLineContainers[lineIndex];
			myLineContainer.setActive(true);
			myLineLabels[lineIndex].setText(lineLabel);

			for (int j = 0; j < maxResourcesInLineCount; j++)
			{
				MeshAnimatorObject myResIcon = myResIcons[lineIndex, j];
				TextObjectTMP myResMultText = myResMults[lineIndex, j];
				TextObjectTMP myResCountText = myResCounts[lineIndex, j];

				if (myResIcon == null || myResMultText == null || myResCountText == null)
				{
					break;
				}

				if (j < resources.Count)
				{
					// If the resource has no icon, its name is used as the mesh name.
					Str icon = Core.getBootManager().getGameDataModel().getResource(resources[j].getName()).getIcon();
					if (icon == null)
					{
						icon = resources[j].getName();
					}

					myResIcon.setMesh(icon);
					Bounds bounds = myResIcon.myMeshAnimator.recalculateBounds();
					Vector3 myResIconSize = myResIcon.getSize();
					// k fits the icon into a 0.65 by 0.65 box while keeping its aspect ratio. A
					// size of 1.3 by 0.65 gives k = min(0.5, 1) = 0.5. The position offset then
					// moves the bounds centre onto the slot origin.
					float k = Mathf.Min((0.65f / myResIconSize.x), (0.65f / myResIconSize.y));
					myResIcon.transform.localScale = new Vector3(k, k, 1f);
					myResIcon.transform.localPosition = new Vector3(-bounds.center.x * k, -bounds.center.y * k, 0f);
					myResIcon.setActive(true);

					myResCountText.setTextAsIs(resources[j].getValue().ToString());

					if (checkIsEnoughResources)
					{
						Str resName = resources[j].getName();
						float resValue = TypeConvert.asFloat(resources[j].getValue());

						setResourceTextColor(myResCountText, resName, resValue);

						// The name and amount are declared inside the loop, so each repeating job
						// (period 1000) keeps its own resource's values.
						myResColorUpdaters.Add(Core.gameplayProcessor.queueJob(1000, () =>
						{
							setResourceTextColor(myResCountText, resName, resValue);
						}, "UpdateResColorJob", true));
					}
					else
					{
						myResCountText.setFontStyle(Str.create("BipsNormalWhite18_UnderlayBlue"));
					}

					myResCountText.setActive(true);
					myResMultText.setActive(true);
				}
				else
				{
					myResIcon.setActive(false);
					myResCountText.setActive(false);
					myResMultText.setActive(false);
				}
			}
		}

		/// <summary>
		/// Background width is the largest of: label width minus 1.08, 0.81 per extra resource plus
		/// 0.55, and description width minus 1.08. Three resources give 0.81*2+0.55 = 2.17; a label
		/// 2.5 wide gives 1.42, so the width is 2.17. The parameter linesCount hides the class
		/// constant.
		/// </summary>
		private void setBackSizeAndTextPosition(int maxResourcesCount, int linesCount)
		{
			float backW = Mathf.Max(0f, myInfoPopupLabel.getTextWidth() - 1.08f);
			if (maxResourcesCount > 0)
			{
				backW = Mathf.Max(backW, 0.81f * (maxResourcesCount - 1) + 0.55f);
			}

			if (StringUtils.isValidString(myDescriptionText.getText()))
			{
				backW = Mathf.Max(backW, myDescriptionText.getTextWidth() - 1.08f);
			}

			myMultilineBack.setPartWidth(2, backW);

			switch (linesCount)
			{
				case 0:
					// With no rows and no description, the label is placed at half the background
					// height.
					float lastPartHeight = 0f;
					myMultilineBack.setPartHeight(2, lastPartHeight);
					myMultilineBack.applyModifications();
					if (StringUtils.isValidString(myDescriptionText.getText()))
					{
						myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);
						myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-0.73f);
					}
					else
					{
						myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-myMultilineBack.getWindowHeight() / 2f);
					}
					break;
				case 1:
					// Part 2 of the background grows when a description is present, making room
					// for it below the row.
					lastPartHeight = 0.11f;
					if (StringUtils.isValidString(myDescriptionText.getText()))
					{
						lastPartHeight = 0.41f;
					}
					myMultilineBack.setPartHeight(2, lastPartHeight);
					myMultilineBack.applyModifications();

					myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);
					myLineContainers[0].transform.localPosition = myLineContainers[0].transform.localPosition.SetY(-1.03f);
					myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-1.11f);
					break;
				case 2:
					lastPartHeight = 0.36f;
					if (StringUtils.isValidString(myDescriptionText.getText()))
					{
						lastPartHeight = 0.66f;
					}
					myMultilineBack.setPartHeight(2, lastPartHeight);
					myMultilineBack.applyModifications();

					myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);
					myLineContainers[0].transform.localPosition = myLineContainers[0].transform.localPosition.SetY(-1.03f);
					myLineContainers[1].transform.localPosition = myLineContainers[1].transform.localPosition.SetY(-1.33f);
					myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-1.41f);
					break;
			}

			// Only the rows in use get their x set.
			for (int i = 0; i < linesCount; i++)
			{
				myLineContainers[i].transform.localPosition = myLineContainers[i].transform.localPosition.SetX(0.68f);
			}

			// tweak all positions & sizes:
			myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2f);
			// These x positions read getWindowWidth after applyModifications, so they must come
			// after the switch.
			myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2f);
			myMultilineBack.transform.localPosition = myMultilineBack.transform.localPosition.SetX(-myMultilineBack.getWindowWidth() / 2f);
		}

		/// <summary>
		/// A required amount above the player's current value turns red; otherwise it turns green.
		/// A current 4 against a required 5 is red.
		/// </summary>
		private void setResourceTextColor(TextObjectTMP valueText, Str resName, float resValue)
		{
			if (valueText != null)
			{
				IComparable currentResourceAmount = Core.logicManager.getVariable(resName).getValue();
				if (TypeConvert.asFloat(currentResourceAmount) < resValue)
				{
					valueText.setFontStyle(Str.create("BipsNormalRed18_UnderlayDarkRed"));
				}
				else
				{
					valueText.setFontStyle(Str.create("BipsNormalGreen18_UnderlayDarkGreen"));
				}
			}
		}
	}
}
