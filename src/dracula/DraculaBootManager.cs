/*
 * Wires game-specific behaviour into the shared BaseBootManager startup. The start hooks register
 * features, actions, entity systems, game modes, window fabrics, enumerations and event listeners.
 * Most gameplay reactions come through those listeners. Action strings open windows or load
 * levels. Completed levels are scored into stars, play counts and best times in the user profile.
 * Bind and unbind hooks attach and remove indicator meshes over buildings. Update drives the
 * level-time counter and idle-click counter, and releases the start-of-level pause after the first
 * click outside any window. The level load and unload handlers keep myInLevel, the level UI and
 * achievement listening in step.
 */
namespace dracula {
	using ai;
	using dracula.ui;
	using dracula.units;
	using dracula.logic;

	using ni;
	using ni.animation.mesh;
	using ni.animation.search;
	using ni.utils.str;
	using ni.utils.file;
	using ni.utils.math;
	using ni.utils.calc;
	using ni.utils.types;
	using ni.utils.access;
	using ni.utils.mesh;
	using ni.utils.debug;
	using ni.camera;
	using ni.time;
	using ni.audio;
	using ni.user;
	using ni.game.based;
	using ni.game.logic;
	using ni.game.logic.actions;
	using ni.game.logic.triggers;
	using ni.game.logic.crusher;
	using ni.game.logic.features;
	using ni.game.logic.hint;
	using ni.game.logic.craft;
	using ni.game.logic.progenitor;
	using ni.game.objeffects;
	using ni.game.tutorial;
	using ni.game.settings;
	using ni.game.keyboard;
	using ni.game.spots;
	using ni.game.achievements;
	using ni.core;
	using ni.events;
	using ni.game.gameui.common;
	using ni.audio.musiclayers;
	using ni.@async;
	using ni.net;
	using ni.ui;
	using ni.leveleditor;
	using ni.ee;
	using ni.ee.components;
	using ni.ee.systems;

	using UnityEngine;
	using ni.game.gameresources.manager;
	using ni.game.gameresources;
	using ni.game.gameresources.events;

	using System;
	using System.Collections.Generic;
	using ni.game.resources;
	using ni.asset;

	/// <summary>
	/// Several fields are static so that other code can reach them without holding the instance:
	/// the level UI window, the wait-for-first-click flag and myInLevel.
	/// </summary>
	public class DraculaBootManager : BaseBootManager {

		/// <summary>
		/// Created inactive in initGameLogic and initialized on each level load; toggleShowUI and
		/// showUI act on the level UI through it.
		/// </summary>
		public static LevelMainUIWindow myLevelMainUIWindow;

		/// <summary>
		/// While true, the level sits paused until the first valid click. onLevelLoadedHandler sets
		/// it and processShortcuts clears it, and both fire WaitForFirstClickChangedEvent so
		/// listeners follow the change.
		/// </summary>
		public static bool myWaitForFirstClick = true;

		/// <summary>
		/// Names of logic variables, animation sequences, blackboard keys and mesh resources,
		/// looked up through Core.logicManager, animators or resource loading.
		/// </summary>
		private static Str strMouseClick = Str.create("mouseclick");
		private static Str strLastLevelTime = Str.create("lastLevelTime");
		private static Str strLevelTime = Str.create("levelTime");
		private static Str strLastLevelStars = Str.create("lastLevelStars");
		private static Str strLastLevelBestTime = Str.create("lastLevelBestTime");
		private static Str strRitualReady = Str.create("ritual.ready");
		private static Str strMaxstarAllLevels = Str.create("maxstar.alllevels");
		private static Str strMouseclickDelay15 = Str.create("mouseclickDelay15");
		private static Str str_worker = Str.create("worker");
		private static Str str_buildingIndicatorUpdateJob = Str.create("buildingIndicatorUpdateJob");
		private static Str str_buildingIndicator = Str.create("buildingIndicator");
		private static Str str_indicator = Str.create("indicator");
		private static Str str_idle0 = Str.create("idle0");
		private static Str str_idle1 = Str.create("idle1");
		private static Str str_run0 = Str.create("run0");
		private static Str str_queueForWork = Str.create("queueForWork");
		private static Str str_housebuildready = Str.create("housebuildready");
		private static Str str_houseupgradeready = Str.create("houseupgradeready");

		/// <summary>
		/// Window resource paths passed to openWindow or loadLevelOrWindow; the main-menu path is
		/// also compared against UIWindowLoadedEvent.windowPath.
		/// </summary>
		private static Str strDataWindows_ConfirmationBox0 = Str.create("Data/Windows/ConfirmationBox0");
		private static Str strDataWindows_PauseGameBox = Str.create("Data/Windows/PauseGameBox");
		private static Str strDataWindows_PauseGameBoxStandard = Str.create("Data/Windows/PauseGameBoxStandard");
		private static Str strDataWindows_options = Str.create("Data/Windows/options");
		private static Str strDataWindows_achieves = Str.create("Data/Windows/achieves");
		private static Str strDataWindows_AchieveFound = Str.create("Data/Windows/AchieveFound");
		private static Str strDataWindows_LevelWinPopup = Str.create("Data/Windows/LevelWinPopup");
		private static Str strDataWindows_authors = Str.create("Data/Windows/authors");
		private static Str strDataWindows_changePlayerWindow = Str.create("Data/Windows/changePlayerWindow");
		private static Str strDataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
		private static Str strDataWindows_map = Str.create("Data/Windows/map");
		private static Str strDataWindows_infoWindow = Str.create("Data/Windows/infoWindow");

		/// <summary>
		/// Set true 500 ms after the level UI job runs and false on level unload; processShortcuts
		/// ignores all clicks while it is false.
		/// </summary>
		public static Boolean myInLevel = false;

		/// <summary>
		/// Real-time seconds of the last mouse click. The initial -1 keeps Update from counting
		/// idle time before any click has happened.
		/// </summary>
		private float myLastMouseClickTime = -1.0f;

		/// <summary>
		/// Kept so that onLevelUnLoadedHandler can run one immediate update of this system when a
		/// level is unloaded.
		/// </summary>
		private EntitySystem myLevelUnloadedPolicySystem;

		/// <summary>
		/// Opened once in initGameLogic, hidden and parked; any pending show is cancelled when the
		/// game pauses and before the win popup opens.
		/// </summary>
		private AchieveFoundWindow myAchieveFoundTooltip;
		/// <summary>
		/// Destroyed and replaced each time a level completion reaches the win popup, so at most
		/// one popup from this field exists.
		/// </summary>
		public LevelWinPopup myLevelWinPopup;
		private BaseObject myScreenBordersHolder;

		/// <summary>
		/// Opened by PAUSE_GAME only while this is null, so a repeated PAUSE_GAME does not stack a
		/// second pause window while the reference is set.
		/// </summary>
		private UIWindowPauseObject myPauseWindow;

		public DraculaBootManager() : base() {
		}

		protected override void onProcessDataModel(DataModel model) {
		}

		protected override DataModel createDataModel() {
			return new DraculaGameDataModel();
		}

		public override void toggleShowUI() {
			if (myLevelMainUIWindow != null) { myLevelMainUIWindow.toggleShowUI(); }
		}
		/// <summary>
		/// In editor mode the level UI is always hidden, whatever isShow says.
		/// </summary>
		public override void showUI(Boolean isShow) {
			(myLevelMainUIWindow).showUI((!Core.EDITOR_MODE) && isShow);
		}

		/// <summary>
		/// Runs the registrations that must exist before content starts using them: the
		/// workCompleted feature, two named actions, the AI, the entity systems and the transform
		/// and dot configurations.
		/// </summary>
		protected override void onStartBeginProcess() {

			FeatureFabric.registerFeatureFabric(Str.create("workCompleted"), delegate { return new WorkCompletedFeature(); });

			ActionFabric.registerAction(Str.create("setSelectorByName"), new SetSelectorByObjName());
			ActionFabric.registerAction(Str.create("fireResourceAddedEvent"), new FireResourceAddedEvent());

			// With vSyncCount 0 the frame rate is capped by SystemConstants.TargetFrameRate; with
			// any other value, -1 leaves pacing to vertical sync.
			QualitySettings.vSyncCount = SystemConstants.vSyncCount;
			if (SystemConstants.vSyncCount == 0) {
				Application.targetFrameRate = SystemConstants.TargetFrameRate;
			} else {
				Application.targetFrameRate = -1;
			}

			DraculaAI.initAI();

			Core.entityEngine.addSystem(new MeshAnimationSystem());
			Core.entityEngine.addSystem(new ni.ee.systems.TransformSystem());
			Core.entityEngine.addSystem(new BrainSystem());
			Core.entityEngine.addSystem(new MovingSystem());
			// The returned system is kept so it can be updated directly on level unload.
			this.myLevelUnloadedPolicySystem = Core.entityEngine.addSystem(new LevelUnloadedPolicySystem());

			// The dot configuration loaded here is what DotsComponent.getDotForEntity reads when
			// arrangeIndicators places indicators.
			TransformDataComponent.loadRegistry();
			DotsComponent.loadDotsConfig();
		}

		protected override void onStartEndProcess() {

			// Cursor 0 becomes the active cursor once the textures named by DraculaCursorNames are
			// read.
			Core.cursorManager.readCursorTextures(DraculaCursorNames.getCursorNames());
			Core.cursorManager.setCursor(0);

			Core.registerGameMode("normal", true);
			Core.registerGameMode("casual", true);
			Core.registerGameMode("free", false);

			// Game logic is set up before initGUI, and started() runs only after both.
			this.initGameLogic();
			this.initGUI();
			this.started();

			Core.levelManager.setLevelObjectType(typeof(DraculaLevel));

			// Every loaded window starts a 0.5 unshading tween. Only the standard main menu also
			// runs onMainMenuLoaded and turns fading on.
			Core.eventRouter.registerListener<UIWindowLoadedEvent>((UIWindowLoadedEvent evt) => {

				Core.levelManager.createUnshadingTween(0.5f);

				if (evt.windowPath == strDataWindows_mainMenuStandard) {
					this.onMainMenuLoaded(evt.windowObject);
					Core.levelManager.fadingOn();
				}

			});

			Core.eventRouter.registerListener<SetGameplayModeEvent>(onSetGameplayModeHandler);
			Core.eventRouter.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
			Core.eventRouter.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);

			// The cheat manager is initialized only when both debug mode and cheat mode are on.
			if (SystemConstants.DebugMode && SystemConstants.CheatMode) {
				CheatManager.init();
			}

			Core.levelManager.setLevelObjectType(typeof(DraculaLevel));

			// For objects named botanist, the run0 sequence is also registered under the name
			// idle0, so requesting idle plays the running animation.
			MeshAnimator.registerMeshAnimatorPatch(Str.create("botanist"), (Str objectName, MeshAnimator meshAnimator) => {
					MeshAnimatorImpl mai = meshAnimator as MeshAnimatorImpl;
					Sequence s = mai.getSequence(str_run0);
					mai._sys_addSequence(str_idle0, s);
				});

		}

		/// <summary>
		/// Handles the first click of a level. Nothing happens unless a level is active and its
		/// level object can take events. A click whose top collider belongs to an object inside any
		/// window is ignored; the loop climbs to the outermost parent window, and a non-null root
		/// means the click was on UI. The first click that passes these checks clears
		/// myWaitForFirstClick, announces the change and lifts the pause 100 ms later.
		/// </summary>
		private void processShortcuts() {
			if (!myInLevel) {
				return;
			}

			LevelObject levelObject = LevelObject.getLevelObject();
			if (levelObject == null) {
				return;
			}
			if (!Core.windowManager.isWindowAccessibleForEvents(levelObject)) {
				return;
			}

			if (Core.windowManager.isAnyClicked()) {
				Collider collider = Core.windowManager.getTopCollision().collider;
				if (collider != null) {
					BaseObject baseObject = Core.windowManager.getRegisteredCollider(collider);
					if (baseObject != null) {
						UIWindowBaseObject parentWindow = baseObject.getParentWindow();
						UIWindowBaseObject mainParentWindow = null;
						while (parentWindow != null) {
							mainParentWindow = parentWindow;
							parentWindow = parentWindow.getParentWindow();
						}
						if (mainParentWindow != null) {
							return;
						}
					}
				}

				if (myWaitForFirstClick) {
					myWaitForFirstClick = false;
					Core.eventRouter.fireEvent<WaitForFirstClickChangedEvent>(new WaitForFirstClickChangedEvent(myWaitForFirstClick));
					Core.jobProcessor.queueJob(100, delegate { TimeManager.setPause(false); }, "unpause", false, 0);
				}
			}
		}

		/// <summary>
		/// Switches to quality level 0; the true argument tells Unity to apply expensive changes as
		/// well.
		/// </summary>
		public void initGUI() {

			QualitySettings.SetQualityLevel(0, true);

		}

		/// <summary>
		/// Installed as GameObjectDescriptorManager.unbindHook. For buildings marked for repair or
		/// upgrade, it cancels the indicator update job stored on the blackboard by
		/// arrangeIndicators and removes its key. If the indicator mesh is still alive, it is
		/// detached and destroyed. The SetSelectorByObjName selector is removed for every entity.
		/// </summary>
		public static void unbindHandler(ni.ee.Entity entity, GameObjectDescriptor god) {

			Boolean isBuildingForRepair, isBuildingForUpgrade;
			DraculaLevel.isBuildingForRepairOrUpgrade(god.getName().String, out isBuildingForRepair, out isBuildingForUpgrade);

			if (isBuildingForRepair || isBuildingForUpgrade) {
				BlackboardComponent bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
				FunctionJob fj = bb.myBlackboard[str_buildingIndicatorUpdateJob] as FunctionJob;
				Core.gameplayProcessor.cancelJob(fj);
				bb.myBlackboard.Remove(str_buildingIndicatorUpdateJob);

				MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				MeshAnimator mainAnimator = animatorComponent.meshAnimator;
				MeshAnimator buildingIndicator = mainAnimator.getReferencePart(str_buildingIndicator);
				if (buildingIndicator != null && buildingIndicator.getBaseObject().isAlive()) {
					mainAnimator.removeReferencePart(str_buildingIndicator);
					buildingIndicator.getBaseObject().destroy();
				}
			}
			ObjectSelector.removeObjectSelector(SetSelectorByObjName.str_SetSelectorByObjName, entity);
		}

		/// <summary>
		/// Places an indicator on the grid layer at z -70, with x moved by xCorrector and y moved
		/// down by yCorrector, both rounded to two digits. Example: x 3.456 with corrector 0 gives
		/// 3.46; y 5.0 with corrector -0.3 gives 5.3.
		/// </summary>
		private static void arrangeIndicator(MeshAnimator indicator, Vector3 indicatorsPosition, Single xCorrector, Single yCorrector, Boolean isMoving) {
			LevelObject lo = LevelObject.getLevelObject();
			Single finalXPos = NIMathUtils.roundXdigits(indicatorsPosition.x + xCorrector, 2);
			Single finalYPos = NIMathUtils.roundXdigits(indicatorsPosition.y - yCorrector, 2);
			lo.getGridLayer().addChild(indicator.getBaseObject(), new Vector3(finalXPos, finalYPos, -70));
		}

		/// <summary>
		/// Installed as GameObjectDescriptorManager.bindHook. It computes the entity's scaled
		/// horizontal extent once; that extent serves both the optional building indicator and an
		/// existing "indicator" reference part.
		/// </summary>
		public static void arrangeIndicators(ni.ee.Entity entity, GameObjectDescriptor god) {

			MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator mainAnimator = animatorComponent.meshAnimator;
			Bounds bounds = mainAnimator.recalculateBounds();
			Single lx, rx;
			TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			Single scaleX = tdc.getScaleX();
			Single scaleY = tdc.getScaleY();
			// A negative scaleX mirrors the mesh, so the bounds are swapped to keep lx as the left
			// edge. Example: bounds -1..2 with scaleX -1 give lx -2 and rx 1.
			if (scaleX > 0) {
				lx = bounds.min.x * scaleX;
				rx = bounds.max.x * scaleX;
			} else {
				lx = bounds.max.x * scaleX;
				rx = bounds.min.x * scaleX;
			}

			Str godName = god.getName();
			Boolean isBuildingForRepair, isBuildingForUpgrade;
			DraculaLevel.isBuildingForRepairOrUpgrade(godName.String, out isBuildingForRepair, out isBuildingForUpgrade);
			if (isBuildingForRepair || isBuildingForUpgrade) {
				MeshAnimator buildingIndicator = null;
				FeatureBase fb = god.getFeature(str_queueForWork);
				Str carAnimationName = mainAnimator.getCurrentSequenceName();
				// An idle0 building gets the build-ready indicator. Otherwise an upgrade building
				// whose queueForWork feature has actions gets the upgrade-ready indicator. In all
				// other cases no indicator is created.
				if (carAnimationName == str_idle0) {
					buildingIndicator = MeshAnimator.createFromResource(str_housebuildready);
				} else if (isBuildingForUpgrade && (fb != null) && fb.hasActions()) {
					buildingIndicator = MeshAnimator.createFromResource(str_houseupgradeready);
				}
				if (buildingIndicator != null) {
					// The same 0.6 scale is reused below, when correcting the indicator's vertical
					// offset.
					Single scale = 0.6f;
					buildingIndicator.getBaseObject().transform.localScale = new Vector3(scale, scale, scale);
					buildingIndicator.setSequence(str_idle0, false);
					animatorComponent.meshAnimator.addReferencePart(str_buildingIndicator, buildingIndicator);

					// Declared before assignment so the delegate can capture the variable and
					// cancel its own job.
					FunctionJob updateJob = null;
					// Each time it runs, the job cancels itself if the indicator is dead.
					// Otherwise it shows idle1 while the queue can act and idle0 when it cannot.
					// HouseBuildReadyEvent fires only on the switch from idle0 to idle1, not on
					// every run.
					updateJob = Core.gameplayProcessor.queueJob(100, delegate {
						if (!buildingIndicator.getBaseObject().isAlive()) {
							Core.gameplayProcessor.cancelJob(updateJob);
							return;
						}

						if ((fb != null) && fb.canDoActions()) {
							if (buildingIndicator.getCurrentSequenceName() == str_idle0) {
								Core.eventRouter.fireEvent(new HouseBuildReadyEvent());
							}
							buildingIndicator.setSequence(str_idle1, false);
						} else {
							buildingIndicator.setSequence(str_idle0, false);
						}
					}, "updateIndicator", true, 0);

					// Stored on the entity blackboard so unbindHandler can find and cancel the
					// job.
					BlackboardComponent bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
					bb.myBlackboard[str_buildingIndicatorUpdateJob] = updateJob;

					// Destroying the indicator by any path also cancels the job and clears the
					// blackboard key.
					buildingIndicator.getBaseObject().addDestroyHandler(new HookHandler(() => {
							Core.gameplayProcessor.cancelJob(updateJob);
							bb.myBlackboard.Remove(str_buildingIndicatorUpdateJob);
						}), null);

					// A building indicator dot on the entity decides the position when present.
					// Otherwise the anchor is the top centre of the scaled bounds: rx - (rx - lx)
					// / 2 is the midpoint, so lx -2 and rx 1 give -0.5, plus the pivot.
					Vector3 positionOfIndicators;
					ni.game.spots.Dot dot = DotsComponent.getDotForEntity(entity, str_buildingIndicator);
					if (dot != null) {
						Vector3 v = DotsComponent.getDotAbsolutePositionForEntity(entity, dot, null, true);
						positionOfIndicators = new Vector3(v.x, v.y, -90.0f);
					} else {
						Single tdcx = tdc.x;
						Single tdcy = tdc.y;
						Single tdcpivotx = tdc.pivot.x;
						Single tdcpivoty = tdc.pivot.y;
						positionOfIndicators = new Vector3(tdcx + rx - (rx - lx) / 2.0f + tdcpivotx, tdcy + bounds.max.y * scaleY + tdcpivoty, -90.0f);
					}
					Bounds buildingBounds = buildingIndicator.recalculateBounds();

					// The corrector is the indicator's scaled bottom edge, so its bottom sits at
					// the anchor. A min.y of -0.5 gives -0.3, which raises the indicator by 0.3.
					arrangeIndicator(buildingIndicator, positionOfIndicators, 0, buildingBounds.min.y * scale, true);
				}
			}

			// This part runs for any entity with an "indicator" reference part, whether or not it
			// is a building.
			MeshAnimator firstIndicator = mainAnimator.getReferencePart(str_indicator);
			if (firstIndicator == null) { return; }

			Vector3 positionOfIndicators1;
			ni.game.spots.Dot dotForEntity1 = DotsComponent.getDotForEntity(entity, str_indicator);
			if (dotForEntity1 != null) {
				Vector3 v1 = DotsComponent.getDotAbsolutePositionForEntity(entity, dotForEntity1, null, false);
				positionOfIndicators1 = new Vector3(v1.x, v1.y, -90.0f);
			} else {
				Single tdcx = tdc.x;
				Single tdcy = tdc.y;
				Single tdcpivotx = tdc.pivot.x;
				Single tdcpivoty = tdc.pivot.y;
				positionOfIndicators1 = new Vector3(tdcx + rx - (rx - lx) / 2.0f + tdcpivotx, tdcy + bounds.max.y * scaleY + tdcpivoty, -90.0f);
			}

			Bounds firstBounds = firstIndicator.recalculateBounds();
			// Unlike the building indicator, this bottom correction uses the unscaled bounds.
			arrangeIndicator(firstIndicator, positionOfIndicators1, 0, firstBounds.min.y, false);
		}

		/// <summary>
		/// Installs the bind and unbind hooks, window fabrics and units, then the listeners that
		/// drive actions, triggers, resources and character roles. It also creates the persistent
		/// level UI, the achievement tooltip and the screen border planes.
		/// </summary>
		public void initGameLogic() {
			GameObjectDescriptorManager.bindHook = arrangeIndicators;
			GameObjectDescriptorManager.unbindHook = unbindHandler;

			this.registerWindowFabrics();

			DraculaUnitsManager.initialize();

			// Dispatches UI action strings. Names not in the switch fall to default, where a
			// PLAY_LEVEL_ prefix is stripped: "PLAY_LEVEL_12" calls playLevel("12"). Any other
			// name is only logged.
			Core.eventRouter.registerListener<ActionEvent>(evt => {
					log.i("red", "core", "Action: " + evt.ACTION);

					switch (evt.ACTION) {
					case "REPLAY_LEVEL":
						replayLevel();
						break;
					case "PLAY_NEXT_LEVEL":
						playNextLevel();
						break;
					// Replay happens only if the player presses the action button of the
					// confirmation box.
					case "REPLAY_LEVEL_WITH_CONFIRMATION":
						ConfirmationWindowMesh replayWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(strDataWindows_ConfirmationBox0, WindowType.System);
						replayWindow.setFirstText("%RESTART_LEVEL?%");
						replayWindow.setActionButtonText("%YES_BTN%");
						replayWindow.setCancelButtonText("%NO_BTN%");
						replayWindow.setActionDelegate(() => replayLevel());
						break;
					case "PAUSE_GAME":
						if (myAchieveFoundTooltip != null) {
							myAchieveFoundTooltip.cancelShow();
						}
						if (myPauseWindow == null) {
							// The collectors edition flag selects which pause window layout opens.
							if (SystemConstants.CollectorsEdition) {
								myPauseWindow = Core.windowManager.openWindow<UIWindowPauseObject>(strDataWindows_PauseGameBox, WindowType.System);
							} else {
								myPauseWindow = Core.windowManager.openWindow<UIWindowPauseObject>(strDataWindows_PauseGameBoxStandard, WindowType.System);
							}
						}
						break;
					case "GOTO_MAP_WITH_CONFIRMATION":
						ConfirmationWindowMesh cwm = Core.windowManager.openWindow<ConfirmationWindowMesh>(strDataWindows_ConfirmationBox0, WindowType.System);
						cwm.setFirstText("%GOTO_MAP?%");
						cwm.setActionButtonText("%YES_BTN%");
						cwm.setCancelButtonText("%NO_BTN%");
						// On confirmation, background music stops and the action is stored under
						// LAST_MAP_ENTER_ACTION before the map loads. The direct GOTO_MAP variants
						// store the same key but leave the music running.
						cwm.setActionDelegate(() => {
								Core.audioManager.stopBackgroundMusic();
								Core.userProfile.setString("LAST_MAP_ENTER_ACTION", evt.ACTION);
								Core.levelManager.loadLevelOrWindow(strDataWindows_map);
							});
						break;
					case "GOTO_MAP_FROM_LOBBY":
					case "GOTO_MAP":
						Core.userProfile.setString("LAST_MAP_ENTER_ACTION", evt.ACTION);
						Core.levelManager.loadLevelOrWindow(strDataWindows_map);
						break;
					case "GOTO_MENU":
						Core.levelManager.loadLevelOrWindow(strDataWindows_mainMenuStandard);
						break;
					case "GOTO_OPTIONS":
						Core.windowManager.openWindow<OptionsWindow>(strDataWindows_options, WindowType.System);
						break;
					case "GOTO_ACHIEVES":
						Core.windowManager.openWindow<ui.AchievesWindow>(strDataWindows_achieves, WindowType.System);
						break;
					case "GOTO_AUTHORS":
						openAuthorsWindow();
						break;
					case "CHANGE_PLAYER":
						openChangePlayerWindow();
						break;
					default:
						if (evt.ACTION.IndexOf("PLAY_LEVEL_") == 0) {
							playLevel(evt.ACTION.Substring("PLAY_LEVEL_".Length));
						}
						break;
					}
				});

			// The level UI is parented to this manager's transform and stays inactive until showUI
			// is called.
			myLevelMainUIWindow = BaseObject.createObject<LevelMainUIWindow>();
			myLevelMainUIWindow.setActive(false);
			myLevelMainUIWindow.transform.parent = transform;

			// Opened on the top system layer at the default position, then offset, hidden and
			// parked until an achievement is shown.
			myAchieveFoundTooltip = Core.windowManager.openWindow<AchieveFoundWindow>(strDataWindows_AchieveFound, WindowType.SystemTop, default(Vector3));
			myAchieveFoundTooltip.myPositionOffset = new Vector3(0.29f, DraculaSourcesConstants.achieveTooltipOffsetY, -1.0f);
			myAchieveFoundTooltip.hideNow();
			Core.park(myAchieveFoundTooltip.transform);

			// Two 25.6 by 7.4 planes are placed 12.8 above and below the holder's centre. Their
			// colour is black with alpha 0, so they render fully transparent.
			this.myScreenBordersHolder = BaseObject.createObject<BaseObject>();
			this.myScreenBordersHolder.name = "ScreenBordersHolder";
			Core.park(this.myScreenBordersHolder.transform);
			BaseObject bo1 = BaseObject.createObject<BaseObject>();
			bo1.name = "screenBorderObjectTop";
			MeshUtils.createPlaneMesh(bo1, 25.6f, 7.4f);
			this.myScreenBordersHolder.addChild(bo1, new Vector3(0, 12.8f, 0));
			MeshRenderer meshRenderer = bo1.GetComponent<MeshRenderer>();
			meshRenderer.material.color = new Color(0, 0, 0, 0);

			BaseObject bo2 = BaseObject.createObject<BaseObject>();
			bo2.name = "screenBorderObjectBottom";
			MeshUtils.createPlaneMesh(bo2, 25.6f, 7.4f);
			this.myScreenBordersHolder.addChild(bo2, new Vector3(0, -12.8f, 0));
			meshRenderer = bo2.GetComponent<MeshRenderer>();
			meshRenderer.material.color = new Color(0, 0, 0, 0);

			// The variable is fetched once and captured. Each click increments it by 1 and stamps
			// the real time that Update uses for idle counting.
			CalcVarBase mouseClickVar = Core.logicManager.getVariable(strMouseClick);
			Core.eventRouter.registerListener<MouseClickEvent>(action => {
					mouseClickVar.inc(1);
					this.myLastMouseClickTime = TimeManager.getRealtimeSinceStartup();
				});

			Core.eventRouter.registerListener<TriggerCompletedEvent>(action => {
					String triggerAction = action.TRIGGER_ACTION;
					switch (triggerAction) {
					// The trigger parameter is cast to a recipe name string. The recipe is marked
					// open by the user and announced with CraftRecipeOpenEvent.
					case "craft.open": {
							Core.gameObjectDescriptorManager.getCraftRecipeByName(Str.create((String)action.myParameter)).setIsOpenByUser(true);
							Core.eventRouter.fireEvent(new ni.game.logic.craft.CraftRecipeOpenEvent((String)action.myParameter));
							break;
						}
					case "achieveCompleted": {
							String achieveStrResource = action.myParameter.ToString();
							AchieveManager.setAchieveCompleted(achieveStrResource, true);
							break;
						}
					// On level completion: add fog, mark the level completed, update the
					// all-levels and ritual counters, and stop achievements. Then save progress
					// asynchronously and, after a delay, pause and show the afterword and the win
					// popup.
					case "levelCompleted": {
							Core.windowManager.addFogScreen();

							LevelObject levelObject = LevelObject.getLevelObject();
							Guard.NullLocalVariable(levelObject, "levelObject");

							levelObject.setCompleted(true);

							String gameplayMode = Core.getCurrentGameplayMode();

							int levelNum = levelObject.getLevelNum();
							int levelTime = 0;
							// Stars are counted only for levels with a non-negative number in a
							// timed mode. The loop walks down from the last level. A level counts
							// as 3 stars if the saved count is 3, or if it is this level beaten
							// under its 3-star time. The loop stops at the first level below 3.
							// With saved stars 3,0,3 for levels 1..3 and level 2 just beaten fast,
							// i reaches 0 and maxstar.alllevels increments.
							if (levelNum >= 0 && Core.isCurrentGameModeWithTime()) {
								levelTime = TypeConvert.asInt((Core.logicManager.getVariable(strLevelTime)).getValue());

								int i;
								for (i = SystemConstants.LevelsNumber; i > 0; i--) {
									int starsAmount = Core.userProfile.getInt(gameplayMode + "_STARS_LEVEL_" + i);
									if ((i == levelNum) && (levelTime < levelObject.getLevel3StarsTime())) {
										starsAmount = 3;
									}
									if (starsAmount < 3) {
										break;
									}
								}

								if (i == 0) {
									Core.logicManager.getVariable(strMaxstarAllLevels).inc(1);
								}
							}

							// Completing level 34 or above increments ritual.ready.
							if (levelNum >= 34) {
								Core.logicManager.getVariable(strRitualReady).inc(1);
							}

							// Listening stops now, so nothing further counts toward achievements;
							// the achievements are saved in the queued job.
							AchieveManager.stopListen();

							// The job re-reads levelTime in timed modes; otherwise the time stays
							// 0. With a 3-star time of 60000 and both ratios 0.5, times under
							// 60000 give 3 stars, under 90000 give 2, under 120000 give 1, and
							// anything else gives 0.
							Core.asyncProcessor.queueJob(0L, delegate {
									AchieveManager.save(("achieve"));

									if (levelNum >= 0) {

										if (Core.isCurrentGameModeWithTime()) {
											levelTime = TypeConvert.asInt(Core.logicManager.getVariable(strLevelTime).getValue());
											Debug.Log("levelTime: " + levelTime);
										}

										Core.logicManager.setVariableValue(strLastLevelTime, levelTime);

										int newStarsAmount = 0;
										if (levelTime < levelObject.getLevel3StarsTime()) {
											newStarsAmount = 3;
										} else if (levelTime < (SystemConstants.TwoStarsTimeRatio + 1.0f) * levelObject.getLevel3StarsTime()) {
											newStarsAmount = 2;
										} else if (levelTime < (SystemConstants.OneStarTimeRatio + SystemConstants.TwoStarsTimeRatio + 1.0f) * levelObject.getLevel3StarsTime()) {
											newStarsAmount = 1;
										}

										Core.logicManager.setVariableValue(strLastLevelStars, newStarsAmount);

										// The stored star count is only ever raised, never lowered
										// by a worse run.
										int oldStarsAmount = Core.userProfile.getInt(gameplayMode + "_STARS_LEVEL_" + levelNum);
										if (newStarsAmount > oldStarsAmount) {
											Core.userProfile.setInt(gameplayMode + "_STARS_LEVEL_" + levelNum, newStarsAmount);
										}

										Core.userProfile.setBool(gameplayMode + "_COMPLETED_LEVEL_" + levelNum, true);
										int oldPlayTimes = Core.userProfile.getInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + levelNum);
										Core.userProfile.setInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + levelNum, oldPlayTimes + 1);

										int bestTime = Core.userProfile.getInt(gameplayMode + "_BEST_TIME_LEVEL_" + levelNum);
										// The best time is replaced when none is stored (value 0
										// or less) or when a positive new time beats it. With
										// nothing stored, even a time of 0 is written.
										if ((bestTime > 0 && levelTime > 0 && levelTime < bestTime) || (bestTime <= 0)) {
											Core.userProfile.setInt(gameplayMode + "_BEST_TIME_LEVEL_" + levelNum, levelTime);
											bestTime = levelTime;
										}
										Core.logicManager.setVariableValue(strLastLevelBestTime, bestTime);

										Core.userProfile.save();
									}
								}, "levelCompleted");

							showUI(true);
							// The win popup delay defaults to LevelCompletedEventDelay and is
							// overridden to 15000 ms for level 36 and 2300 ms for level 50.
							int delay = DraculaSourcesConstants.LevelCompletedEventDelay;
							if (levelNum == 36) {
								delay = 15000;
							} else if (levelNum == 50) {
								delay = 2300;
							}
							float startTime = Time.realtimeSinceStartup;
							int deltaTime = (int)((Time.realtimeSinceStartup - startTime) * 1000.0f);
							int finalDelay = delay - deltaTime;
							if (finalDelay < 0) {
								finalDelay = 0;
							}

							// After the delay, the job cancels any pending tooltip, pauses,
							// removes the fog added above and runs the afterword. Only then does
							// it replace the win popup, stop both music channels and play the win
							// sound.
							Core.gameplayProcessor.queueJob(
								finalDelay,
								delegate {
									if (myAchieveFoundTooltip != null) {
										myAchieveFoundTooltip.cancelShow();
									}

									TimeManager.setPause(true);
									Core.windowManager.removeFogScreen();
									processAfterword(levelObject, () => {
											log.i("red", "core", "LEVEL COMPLETED FOR: " + levelTime);
											if (myLevelWinPopup != null) {
												myLevelWinPopup.destroy();
											}
											myLevelWinPopup = Core.windowManager.openWindow<LevelWinPopup>(strDataWindows_LevelWinPopup, WindowType.System);
											myLevelWinPopup.initialize();
											Core.audioManager.stopMusic();
											Core.audioManager.stopBackgroundMusic();
											Core.audioManager.playSound("win_window", false, 8, false);
										});
								}, "LevelCompletedJob");

							break;
						}
					}
				});

			// Only existing logic variables are set; an unknown resource name makes tryGetVariable
			// return null and the event is ignored.
			Core.eventRouter.registerListener<ResourceSetEvent>(evt => {
					CalcVarBase varBase = Core.logicManager.tryGetVariable(evt.RESOURCE_NAME);
					if (varBase != null) {
						varBase.setValue(evt.AMOUNT);
					}
				});

			// Each character gets work and speed components whose values are delegates. They read
			// the DraculaLevel coefficients on every call, so later changes to those coefficients
			// take effect without rebinding. Workers also multiply in the worker-specific run and
			// job coefficients.
			Core.gameObjectDescriptorManager.registerRoleTypeHandler(Str.create("character"),
				(ni.ee.Entity character, Str role) => {
					UnitWorkComponent unitWorkComponent = character.addComponentAndReturn<UnitWorkComponent>(Core.entityEngine.createComponent<UnitWorkComponent>());

					SpeedComponent speedComponent = character.addComponentAndReturn<SpeedComponent>(Core.entityEngine.createComponent<SpeedComponent>());
					if (role == str_worker) {
						speedComponent.getValue = delegate {
							return (Single)(DraculaSourcesConstants.WorkerSpeed * DraculaLevel.myCharacterRunSpeedCoeff * DraculaLevel.myWorkerRunSpeedCoeff);
						};
						unitWorkComponent.myJobSpeedCoeff = delegate {
							return (Single)(DraculaLevel.myCharacterJobSpeedCoeff * DraculaLevel.myWorkerJobSpeedCoeff);
						};
					} else {
						speedComponent.getValue = delegate {
							return (Single)(DraculaSourcesConstants.CharacterSpeed * DraculaLevel.myCharacterRunSpeedCoeff);
						};
						unitWorkComponent.myJobSpeedCoeff = delegate {
							return DraculaLevel.myCharacterJobSpeedCoeff;
						};
					}
				});
		}

		/// <summary>
		/// Static so it can be called without the manager instance; it returns the opened window to
		/// the caller.
		/// </summary>
		public static AuthorsWindow openAuthorsWindow() {
			return Core.windowManager.openWindow<AuthorsWindow>(strDataWindows_authors, WindowType.System);
		}

		public static ChangePlayerWindow openChangePlayerWindow() {
			return Core.windowManager.openWindow<ChangePlayerWindow>(strDataWindows_changePlayerWindow, WindowType.System);
		}

		/// <summary>
		/// Fabrics for the main menu and the map, the two window paths that loadLevelOrWindow is
		/// given by the action listener.
		/// </summary>
		private void registerWindowFabrics() {
			Core.windowManager.registerWindowFabric(strDataWindows_mainMenuStandard, new MainMenuWindowFabric());
			Core.windowManager.registerWindowFabric(strDataWindows_map, new MapWindowFabric());
		}

		/// <summary>
		/// Registers the skin, font and animator-name enumerations in Core.
		/// </summary>
		public override void onSetupEnumerations() {
			DraculaButtonSkinEnum.registerInCore();
			DraculaFontStyleEnum.registerInCore();
			DraculaCheckboxSkinEnum.registerInCore();
			DraculaProgressbarSkinEnum.registerInCore();
			DraculaHoverableSpriteObjectSkinEnum.registerInCore();
			DraculaMeshAnimatorsNameEnum.registerInCore();
		}

		/// <summary>
		/// Handles first clicks before the base update. When camera adjustment applies, the main
		/// camera is refitted and four layers are excluded on every frame.
		/// </summary>
		public override void Update() {
			this.processShortcuts();

			base.Update();
			if (SystemConstants.AdjustCamera && !Core.EDITOR_MODE) {
				CameraUtils.adjustBetween_21x9_And_4x3(Core.mainCamera, 5.4f);

				CameraUtils.excludeLayer(Core.mainCamera, "Offscreen");
				CameraUtils.excludeLayer(Core.mainCamera, "Offscreen1");
				CameraUtils.excludeLayer(Core.mainCamera, "CompoundButton");
				CameraUtils.excludeLayer(Core.mainCamera, "SlideArea");
			}

			CalcVarBase levelTime = Core.logicManager.getVariable(strLevelTime);
			// Level time advances every frame by the delta in whole milliseconds; a delta of 0.016
			// s adds 16.
			levelTime.inc((int)(TimeManager.getDeltaTime() * 1000.0f));

			// Once more than 15 s have passed since the last click, mouseclickDelay15 is
			// incremented on every frame until the next click, not once.
			if (myLastMouseClickTime > 0) {
				float realtimeSinceStartup = TimeManager.getRealtimeSinceStartup();
				if (realtimeSinceStartup - myLastMouseClickTime > 15.0f) {
					CalcVarBase myMouseclickDelay15 = Core.logicManager.getVariable(strMouseclickDelay15);
					myMouseclickDelay15.inc(1);
				}
			}
		}

		/**
		 * add achieves load and/or reset
		 */
		protected override void onChangePlayerHandler(ChangePlayerEvent evt) {
			base.onChangePlayerHandler(evt);

			// A failure to load the achievement configuration is registered with the error manager
			// and not rethrown, so the reset below still runs.
			try {
				ni.game.achievements.AchieveManager.loadConfig("achieve");
			} catch (Exception e) {
				Core.errorManager.registerException(e);
			}

			ni.game.achievements.AchieveManager.reset("achieve");
		}

		private void onSetGameplayModeHandler(SetGameplayModeEvent evt) {
		}

		/// <summary>
		/// When the user profile list cannot be loaded, a new one is created and an error window
		/// opens. The player switch and name update are then deferred to a zero-delay job queued
		/// when that window closes, and the method returns early. Otherwise both happen at once.
		/// </summary>
		private void onMainMenuLoaded(UIWindowBaseObject windowObject) {
			if (!Core.userProfile.isUserProfilesInfoLoaded()) {
				try {
					Core.userProfile.loadUserProfilesInfo();
				} catch (Exception) {
					Core.userProfile.createUserProfilesInfo();

					InfoWindow infoWindow = Core.windowManager.openWindow<InfoWindow>(strDataWindows_infoWindow,
						ni.ui.WindowType.System);

					infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");

					infoWindow.setClosedDelegate(delegate {
							Core.jobProcessor.queueJob(0, delegate {
									tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
									(windowObject as MainMenuWindow).setUserName(Core.userProfile.getCurrentPlayerName());
								}, "SetOrCreatePlayerJob");
						});

					return;
				}
			}

			BaseBootManager.tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
			(windowObject as MainMenuWindow).setUserName(Core.userProfile.getCurrentPlayerName());
		}

		/// <summary>
		/// Outside the editor: resets every craft recipe to closed and queues the level UI setup,
		/// with myInLevel set true 500 ms after it. It also clears the tutorial flag and runs the
		/// foreword.
		/// </summary>
		private void onLevelLoadedHandler(LevelLoadedEvent anEvent) {
			if (!Core.EDITOR_MODE) {
				Core.levelManager.createUnshadingTween(0.5f);

				List<CraftRecipe> list = Core.gameObjectDescriptorManager.getCraftRecipes();
				for (int i = 0; i < list.Count; i++) {
					list[i].setIsOpenByUser(false);
				}

				Core.jobProcessor.queueJob(0, () => {
						myLevelMainUIWindow.initialize();
						showUI(true);

						Core.jobProcessor.queueJob(500, () => {
								myInLevel = true;
							}, "test");
					}, "ShowLevelUIJob");

				Core.logicManager.getVariable(TutorialManager.strIsTutorialActive).setValue(0);

				processForeword(anEvent.levelObject, delegate {
						// A pending briefing delegate runs instead of the normal start. It is
						// cleared before invoking, so it runs only once. Otherwise the level
						// starts 100 ms later, paused and waiting for the first click, with
						// achievements and task listening on.
						if (myBriefingCompletedDelegate != null) {
							JobDelegate jobDelegate = myBriefingCompletedDelegate;
							myBriefingCompletedDelegate = null;
							jobDelegate.Invoke();
						} else if (anEvent.levelObject != null) {
							Core.jobProcessor.queueJob(100, delegate {
									AchieveManager.startListen();
									myWaitForFirstClick = true;
									Core.eventRouter.fireEvent(new WaitForFirstClickChangedEvent(myWaitForFirstClick));
									TimeManager.setPause(true);
									EELevelObject eel = anEvent.levelObject as EELevelObject;
									eel.startTasksListening();
								}, "gameplay:started");
						}
					});

				// When the level object is destroyed, achievement listening stops. The save runs
				// here only for an uncompleted level, because the completion path already saves.
				anEvent.levelObject.addDestroyHandler(new HookHandler(() => {
						AchieveManager.stopListen();
						if (!anEvent.levelObject.isCompleted()) {
							AchieveManager.save("achieve");
						}
					}), null);
			}
		}

		/// <summary>
		/// Clears myInLevel so clicks stop being processed, runs the unload policy system once and
		/// hides the level UI. It also hides the main-menu and map popups if they exist.
		/// </summary>
		private void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) {
			myInLevel = false;
			this.myLevelUnloadedPolicySystem.update(0.0f);
			showUI(false);
			if (MainMenuWindow.myGameplayModesTooltip != null) {
				MainMenuWindow.myGameplayModesTooltip.hidePopup();
			}
			if (MapWindow.myBonusButtonInfoPopup != null) {
				MapWindow.myBonusButtonInfoPopup.hidePopup();
			}
		}
	}

}
