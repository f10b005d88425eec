/*
 * Keeps the program's shared services as static singletons and drives their per-frame work: the
 * host calls _tick every frame, _tickFixedUpdate on fixed steps and _onGUI for immediate-mode UI.
 * Gameplay modes are registered into two parallel lists. The current mode is stored as an index in
 * the global logic manager's variables, so changing it updates that variable, saves the user
 * profile and fires SetGameplayModeEvent. Core also holds a registry of string enumeration values,
 * a parking transform for set-aside objects, and lazily cached camera and save-path values.
 */
using System;
using System.Collections.Generic;
using ni.algo.cache;
using ni.algo.collection;
using ni.animation.mesh;
using ni.async;
using ni.audio;
using ni.core;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.fonts;
using ni.game.achievements;
using ni.game.based;
using ni.game.logic;
using ni.locale;
using ni.resources;
using ni.screen;
using ni.serialization;
using ni.time;
using ni.ui;
using ni.ui.cursor;
using ni.user;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni
{
	/// <summary>
	/// Event that pairs a service object with the name it is published under.
	/// </summary>
	public class CoreEvent : AbstractEvent
	{
		private string myServiceName;
		private object myService;


		public CoreEvent(string serviceName, object service)
		{
			myServiceName = serviceName;
			myService = service;
		}


		public string serviceName { get { return myServiceName; } }
		public object service { get { return myService; } }
	}


	public class SetGameplayModeEvent : AbstractEvent
	{
		public string gameplayMode;


		public SetGameplayModeEvent(string gameplayMode)
		{
			this.gameplayMode = gameplayMode;
		}
	}


	public static class Core
	{
		public static bool TEXT_INPUT_MODE;
		public static bool EDITOR_MODE;

		/// <summary>
		/// Every transform passed to park. Entries are only ever added here.
		/// </summary>
		private static HashSet<Transform> myParkers = new HashSet<Transform>();
		/// <summary>
		/// Maps an enumeration name to its values in registration order. Duplicate values are kept.
		/// </summary>
		private static Dictionary<string, List<string>> myRegisteredEnumerators = new Dictionary<string, List<string>>();

		public static bool SHOW_LOGGER = false;

		public static string COMPANY_NAME = "COMPANY_NAME";
		public static string PRODUCT_NAME = "PRODUCT_NAME";

		public static readonly EventRouter eventRouter = new EventRouter();
		public static readonly PooledEntityEngine entityEngine = new PooledEntityEngine(256, 64);
		/// <summary>
		/// Both job processors and both async processors report uncaught exceptions through
		/// exceptionHandler, which forwards them to errorManager.
		/// </summary>
		public static readonly JobProcessor jobProcessor = new JobProcessor(false, exceptionHandler);
		public static readonly JobProcessor gameplayProcessor = new JobProcessor(true, exceptionHandler);

		public static readonly AsyncProcessor asyncProcessor = new AsyncProcessor(exceptionHandler);
		public static readonly AsyncProcessor networkProcessor = new AsyncProcessor(exceptionHandler);

		public static readonly AudioManager audioManager = new AudioManager();

		public static readonly ResManager resourceManager = new ResManager();
		public static readonly LevelManager levelManager = new LevelManager();
		public static readonly ILocale locale = createLocale();
		public static readonly LogicManager logicManager = new LogicManager();
		public static readonly LogicManager globalLogicManager = new LogicManager();
		public static readonly WindowManager windowManager = new WindowManager();
		public static readonly UserProfile userProfile = new UserProfile();
		public static readonly ErrorManager errorManager = new ErrorManager();

		public static readonly CustomizedPool objectsPool = new CustomizedPool();

		public static readonly ScreenManager screenManager = new ScreenManager();

		public static readonly CursorManager cursorManager = new CursorManager();

		public static readonly GameObjectDescriptorManager gameObjectDescriptorManager = new GameObjectDescriptorManager();

		private static string _APPLICATION_SAVES_PATH;
		/// <summary>
		/// Falls back to Application.persistentDataPath until a path is set. Assigning null makes
		/// the next read return that default again.
		/// </summary>
		public static string APPLICATION_SAVES_PATH
		{
			get
			{
				if (_APPLICATION_SAVES_PATH == null)
				{
					_APPLICATION_SAVES_PATH = Application.persistentDataPath;
				}
				return _APPLICATION_SAVES_PATH;
			}
			set { _APPLICATION_SAVES_PATH = value; }
		}

		private static BaseBootManager myBootManager;

		private static Camera myMainCamera;
		/// <summary>
		/// Because Unity's == null also matches a destroyed camera, the cache refetches Camera.main
		/// after the cached camera is destroyed.
		/// </summary>
		public static Camera mainCamera
		{
			get
			{
				if (myMainCamera == null)
				{
					myMainCamera = Camera.main;
				}
				return myMainCamera;
			}
		}

		/// <summary>
		/// Parallel to myGameplayModesWithTime. Index n in both arrays describes the same mode, and
		/// registerGameMode is the only place that appends to them.
		/// </summary>
		private static AutoArray<string> myGameplayModes = new AutoArray<string>(4);
		private static AutoArray<bool> myGameplayModesWithTime = new AutoArray<bool>(4);

		/// <summary>
		/// Creates the value list the first time an enumeration name is seen.
		/// </summary>
		public static void registerEnumerationValue(string enumName, string value)
		{
			List<string> registeredValues;
			myRegisteredEnumerators.TryGetValue(enumName, out registeredValues);
			if (registeredValues == null)
			{
				registeredValues = new List<string>();
				myRegisteredEnumerators.Add(enumName, registeredValues);
			}

			registeredValues.Add(value);
		}


		/// <summary>
		/// Returns a copy, so callers can't alter the registry. Querying an unknown name also
		/// registers it with an empty list.
		/// </summary>
		public static List<string> getEnumerationValues(string enumName)
		{
			List<string> registeredValues;
			myRegisteredEnumerators.TryGetValue(enumName, out registeredValues);
			if (registeredValues == null)
			{
				registeredValues = new List<string>();
				myRegisteredEnumerators.Add(enumName, registeredValues);
			}

			return new List<string>(registeredValues);
		}


		private static ILocale createLocale()
		{
			// already set default path to locale file
			return new LocaleTSV();
		}


		public static void setBootManager(BaseBootManager bootManager)
		{
			myBootManager = bootManager;
		}


		public static BaseBootManager getBootManager()
		{
			return myBootManager;
		}


		/// <summary>
		/// Static initializers run in textual order, so this loads the Config/fontStyles text the
		/// first time Core is touched.
		/// </summary>
		public static readonly FontStyles fontStyles = loadFontStyles();
		private static FontStyles loadFontStyles()
		{
			return JsonSerializer.unSerializeAsText("Config/fontStyles", new FontStyles());
		}


		/// <summary>
		/// Reads SystemConstants.CheatMode, which runs SystemConstants' static initialization. Any
		/// exception from that read is discarded, so Core's initialization still finishes.
		/// </summary>
		static Core()
		{
			try
			{
				var nouse = SystemConstants.CheatMode;
				nouse = SystemConstants.CheatMode;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The registration order becomes the mode index. For example, the third call registers
		/// index 2.
		/// </summary>
		public static void registerGameMode(string name, bool withTime)
		{
			myGameplayModes.add(name);
			myGameplayModesWithTime.add(withTime);
		}


		public static string getGameMode(int index)
		{
			return myGameplayModes[index];
		}


		public static bool isTimeGameMode(int index)
		{
			return myGameplayModesWithTime[index];
		}


		public static int getGameModesCount()
		{
			return myGameplayModes.size();
		}

		/// <summary>
		/// Expects the stored index to point at a registered mode, as getGameMode and
		/// getCurrentGameplayMode do too.
		/// </summary>
		public static bool isCurrentGameModeWithTime()
		{
			return myGameplayModesWithTime[getCurrentGameplayModeIndex()];
		}


		private static readonly Str strGameplayModeIndex = Str.create("gameplayModeIndex");
		/// <summary>
		/// The current mode exists only as the gameplayModeIndex variable of globalLogicManager,
		/// converted to int on each read.
		/// </summary>
		public static int getCurrentGameplayModeIndex()
		{
			return TypeConvert.asInt(globalLogicManager.getVariableValue(strGameplayModeIndex));
		}


		/// <summary>
		/// Does a linear search by name, so with duplicate names the first registered one wins. An
		/// unknown name is logged as an error and changes nothing.
		/// </summary>
		public static void setGameplayMode(string mode)
		{
			for (int n = 0; n < getGameModesCount(); n++)
			{
				if (getGameMode(n) == mode)
				{
					globalLogicManager.setVariableValue(strGameplayModeIndex, n);
					// The chosen mode name is saved in the user profile under gameplayMode before
					// listeners are notified.
					userProfile.setString("gameplayMode", mode);
					userProfile.save(true);

                    eventRouter.fireEvent(new SetGameplayModeEvent(mode));

                    return;
				}
			}

			log.e("red", "GameplayMode", "GameplayMode \"" + mode + "\" is anvalid");
		}


		public static string getCurrentGameplayMode()
		{
			return getGameMode(getCurrentGameplayModeIndex());
		}


		public static void _tickFixedUpdate()
		{
			jobProcessor._processObjectsFixedUpdater();
			gameplayProcessor._processObjectsFixedUpdater();
		}


		private static void exceptionHandler(Exception exception)
		{
			errorManager.registerException(exception);
		}


		private static Transform ParkingPlace;
		/// <summary>
		/// Requires _system_registerParkingPlace to have run first. Otherwise the parent is null,
		/// which moves the transform to the scene root.
		/// </summary>
		public static void park(Transform tr)
		{
			tr.parent = ParkingPlace;
			myParkers.Add(tr);
		}


		public static bool isParked(Transform tr)
		{
			return myParkers.Contains(tr);
		}


		public static void _system_registerParkingPlace(Transform tr)
		{
			ParkingPlace = tr;
		}


		public static Transform getParkingPlace()
		{
			return ParkingPlace;
		}


		/// <summary>
		/// The time is set first, so the entity engine update below uses this frame's
		/// TimeManager.deltaTime.
		/// </summary>
		public static void _tick()
		{
			TimeManager._system_setTime(Time.realtimeSinceStartup);

			windowManager._tick();
			jobProcessor._tick();
			gameplayProcessor._tick();
			logicManager._tick();
			globalLogicManager._tick();
			AchieveManager._tick();
			entityEngine.update(TimeManager.deltaTime);
			screenManager._tick();
		}


		public static void _onGUI()
		{
			windowManager._onGUI();
		}


		/// <summary>
		/// Reloads the mesh animation, dots and transform-data configuration registries.
		/// </summary>
		public static void reloadAllConfigs()
		{
			MeshAnimator.loadRegistry();
			MeshAnimator.loadObjectsData();
			DotsComponent.loadDotsConfig();
			TransformDataComponent.loadRegistry();
		}
	}
}
