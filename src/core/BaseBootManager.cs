using System.Collections.Generic;
using System.IO;
using ni.@async;
using ni.game.based;
using ni.game.briefings;
using ni.game.logic;
using ni.events;
using ni.time;
using ni.tween;
using ni.user;
using ni.utils.debug;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// The program's entry point, on the first scene's object: it starts the framework, drives it
	/// every frame and owns the level flow. Awake registers it with Core, keeps its object (with
	/// the parking place) across scene loads and sets up the enumerations. Start runs the game's
	/// hooks around the data model and config loads; the game calls started() to load the first
	/// level or window. Update ticks Core, then tweens, then the triggers.
	/// </summary>
	public abstract class BaseBootManager : MonoBehaviour
	{
		/// <summary>
		/// Frames per second of real time, measured over half a second.
		/// </summary>
		public static float Fps;

		private const float FPS_INTERVAL = 0.5f;
		private static readonly Str strGameplayModeIndex = Str.create("gameplayModeIndex");

		/// <summary>
		/// When set, the foreword's end runs it once in place of the normal gameplay start.
		/// </summary>
		protected JobDelegate myBriefingCompletedDelegate;

		private DataModel myGameDataModel;
		private DebugStats myDebugStats;
		private Str myLevelPath;
		private float myFpsTime;
		private int myFpsFrames;

		public BaseBootManager()
		{
		}

		////////////////////////////////////////
		// hooks for the game
		////////////////////////////////////////

		protected virtual DataModel createDataModel()
		{
			return new DataModel();
		}

		protected virtual void onProcessDataModel(DataModel model)
		{
		}

		/// <summary>
		/// Before the data model loads: registries that the data refers to.
		/// </summary>
		protected virtual void onStartBeginProcess()
		{
		}

		/// <summary>
		/// After every config is loaded; the game calls started() from here.
		/// </summary>
		protected virtual void onStartEndProcess()
		{
		}

		public virtual void onSetupEnumerations()
		{
		}

		public virtual void toggleShowUI()
		{
		}

		public virtual void showUI(bool isShow)
		{
		}

		protected virtual void onChangePlayerHandler(ChangePlayerEvent evt)
		{
		}

		////////////////////////////////////////
		// engine messages
		////////////////////////////////////////

		private void Awake()
		{
			Core.setBootManager(this);
			Core.COMPANY_NAME = SystemConstants.CompanyName;
			Core.PRODUCT_NAME = SystemConstants.ProductName;
			Core.SHOW_LOGGER = SystemConstants.ShowLogger;
			Core.APPLICATION_SAVES_PATH = Path.Combine(Application.persistentDataPath, getSavesPath());
			Core.locale.initialize(Str.create(SystemConstants.Locale));

			DontDestroyOnLoad(gameObject);
			GameObject parkingPlace = new GameObject("ParkingPlace");
			parkingPlace.transform.parent = transform;
			Core._system_registerParkingPlace(parkingPlace.transform);

			TimeManager._system_resetTime(Time.realtimeSinceStartup);
			Core.eventRouter.registerListener<ChangePlayerEvent>(onChangePlayerHandler);

			onSetupEnumerations();
		}

		private void Start()
		{
			Core.asyncProcessor.start();
			Core.globalLogicManager.addVariableInt(strGameplayModeIndex, Str.Empty, 0);

			onStartBeginProcess();

			myGameDataModel = createDataModel();
			myGameDataModel.load();
			onProcessDataModel(myGameDataModel);

			showDebugStats(SystemConstants.ShowFPS);

			onStartEndProcess();
		}

		public virtual void Update()
		{
			Core._tick();
			TweenEngine.update();
			// After the logic managers have ticked, so triggers are judged on settled values.
			Trigger.syncCheckTriggers();
			countFps();
		}

		private void FixedUpdate()
		{
			Core._tickFixedUpdate();
		}

		private void OnGUI()
		{
			Core._onGUI();
		}

		private void OnApplicationQuit()
		{
			Core.asyncProcessor.stop();
		}

		////////////////////////////////////////
		// level flow
		////////////////////////////////////////

		/// <summary>
		/// Loads the splash screens that sysConfig turns on, each shown for SplashTimeout ms, then
		/// the start level. Every load is queued, so the game's listeners registered after this
		/// call see it.
		/// </summary>
		protected void started()
		{
			List<string> paths = new List<string>();
			if (SystemConstants.ShowSplash1)
			{
				paths.Add(SystemConstants.splashLevel);
			}
			if (SystemConstants.ShowSplash2)
			{
				paths.Add(SystemConstants.splashLevel2);
			}
			if (SystemConstants.ShowSplash3)
			{
				paths.Add(SystemConstants.splashLevel3);
			}
			if (SystemConstants.ShowSplash4)
			{
				paths.Add(SystemConstants.splashLevel4);
			}
			paths.Add(getStartLevel());

			for (int i = 0; i < paths.Count; i++)
			{
				Str path = Str.create(paths[i]);
				Core.jobProcessor.queueJob(i * SystemConstants.SplashTimeout, delegate
				{
					if (path.String.IndexOf("Windows") == -1)
					{
						myLevelPath = path;
					}
					Core.levelManager.loadLevelOrWindow(path);
				}, "Start level: " + path);
			}
		}

		/// <summary>
		/// Plays "Data/Levels/levelNNN", where levelId is the level number.
		/// </summary>
		public virtual void playLevel(string levelId)
		{
			int levelNum;
			if (!int.TryParse(levelId, out levelNum))
			{
				log.e("red", "BootManager", "Not a level number: " + levelId);
				return;
			}

			myLevelPath = Str.create("Data/Levels/level" + levelNum.ToString("D3"));
			Core.levelManager.loadLevelAsync(myLevelPath, 0);
		}

		/// <summary>
		/// Loads again the level last played through this manager.
		/// </summary>
		public virtual void replayLevel()
		{
			if (myLevelPath == null)
			{
				log.w("yellow", "BootManager", "No level to replay");
				return;
			}

			Core.levelManager.loadLevelAsync(myLevelPath, 0);
		}

		/// <summary>
		/// Plays the level after the current one; after the last level the start level loads.
		/// </summary>
		public virtual void playNextLevel()
		{
			LevelObject levelObject = LevelObject.getLevelObject();
			if (levelObject == null)
			{
				log.w("yellow", "BootManager", "No level to follow");
				return;
			}

			int nextLevel = levelObject.getLevelNum() + 1;
			if (nextLevel > SystemConstants.LevelsNumber)
			{
				Core.levelManager.loadLevelOrWindow(Str.create(getStartLevel()));
				return;
			}
			playLevel(nextLevel.ToString());
		}

		/// <summary>
		/// Shows the level's foreword comics, or else its "forewordDialog", then calls onDone;
		/// with neither (or no level) onDone runs at once.
		/// </summary>
		protected void processForeword(LevelObject level, VoidDelegate onDone)
		{
			processBriefing(level, level == null ? null : level.getForewordComics(), level == null ? null : level.getDialog("forewordDialog"), onDone);
		}

		/// <summary>
		/// As processForeword, with the afterword comics or the "afterwordDialog".
		/// </summary>
		protected void processAfterword(LevelObject level, VoidDelegate onDone)
		{
			processBriefing(level, level == null ? null : level.getAfterwordComics(), level == null ? null : level.getDialog("afterwordDialog"), onDone);
		}

		/// <summary>
		/// A level left during its briefing stops the briefing's timer, so the briefing neither
		/// comes back over the next scene nor ends (and calls onDone) there. With the debug setting
		/// "ShowComicsAndDialogs" off, onDone runs at once.
		/// </summary>
		private static void processBriefing(LevelObject level, Comics comics, Dialog dialog, VoidDelegate onDone)
		{
			bool isShown = DebugConfig.getBool("ShowComicsAndDialogs", true);
			if (isShown && comics != null)
			{
				comics.onComplete(delegate
				{
					comics.destroyFramePopup();
					comics.destroy();
					onDone();
				});
				comics.start();
				level.addDestroyHandler(new HookHandler(() => comics.cancelJob()));
			}
			else if (isShown && dialog != null)
			{
				// A dialog destroys itself after its last frame.
				dialog.addHandler(new HookHandler(() => onDone()));
				dialog.start();
				level.addDestroyHandler(new HookHandler(() => dialog.cancelJob()));
			}
			else
			{
				onDone();
			}
		}

		////////////////////////////////////////
		// players
		////////////////////////////////////////

		/// <summary>
		/// Makes the player current, restores its gameplay mode (the first mode when it has none)
		/// and fires ChangePlayerEvent. An index with no player is logged and ignored.
		/// </summary>
		public static void tryToChangePlayer(int playerIndex)
		{
			if (playerIndex < 0 || playerIndex >= Core.userProfile.getPlayersCount())
			{
				log.w("yellow", "BootManager", "No player " + playerIndex);
				return;
			}

			Core.userProfile.setCurrentPlayerIndex(playerIndex);

			string gameplayMode = Core.userProfile.getString("gameplayMode");
			if (string.IsNullOrEmpty(gameplayMode) && Core.getGameModesCount() > 0)
			{
				gameplayMode = Core.getGameMode(0);
			}
			if (!string.IsNullOrEmpty(gameplayMode))
			{
				Core.setGameplayMode(gameplayMode);
			}

			Core.eventRouter.fireEvent(new ChangePlayerEvent());
		}

		////////////////////////////////////////
		// services
		////////////////////////////////////////

		public DataModel getGameDataModel()
		{
			return myGameDataModel;
		}

		public bool isDebugStatsShown()
		{
			return myDebugStats != null && myDebugStats.enabled;
		}

		/// <summary>
		/// The stats are drawn by a DebugStats added to the main camera on first show.
		/// </summary>
		public void showDebugStats(bool isShow)
		{
			if (isShow && myDebugStats == null)
			{
				myDebugStats = Core.mainCamera.gameObject.AddComponent<DebugStats>();
			}
			if (myDebugStats != null)
			{
				myDebugStats.enabled = isShow;
			}
		}

		private void countFps()
		{
			myFpsFrames++;
			float elapsed = Time.realtimeSinceStartup - myFpsTime;
			if (elapsed >= FPS_INTERVAL)
			{
				Fps = myFpsFrames / elapsed;
				myFpsFrames = 0;
				myFpsTime = Time.realtimeSinceStartup;
			}
		}

		private static string getStartLevel()
		{
			return SystemConstants.CollectorsEdition ? SystemConstants.startLevelCollectorsEdition : SystemConstants.startLevel;
		}

		/// <summary>
		/// The edition's saves folder for the platform, under persistentDataPath; empty when
		/// sysConfig names none.
		/// </summary>
		private static string getSavesPath()
		{
			bool isOSX = Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
			string path;
			if (SystemConstants.CollectorsEdition)
			{
				path = isOSX ? SystemConstants.SavesPathCE_OSX : SystemConstants.SavesPathCE_Windows;
			}
			else
			{
				path = isOSX ? SystemConstants.SavesPathSE_OSX : SystemConstants.SavesPathSE_Windows;
			}
			return path ?? string.Empty;
		}
	}
}
