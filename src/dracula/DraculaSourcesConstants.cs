namespace dracula
{
	/// <summary>
	/// Fixed tuning values of the game. Times are in milliseconds; speeds are world units per frame at
	/// 60 fps; the booster_* values are the multipliers a booster applies while active.
	/// </summary>
	public static class DraculaSourcesConstants
	{
		/// <summary>
		/// Booster groups are numbered 1..boostersCount; the level panel has slots up to 7.
		/// </summary>
		public const int boostersCount = 7;

		public const int LevelCompletedEventDelay = 1500;
		public const int timeToShowAchieveFoundPopup = 3000;
		public const float achieveTooltipOffsetY = 0.3f;

		public const int levelInfoPopupShowTimeout = 500;
		public const int levelInfoPopupHideTimeout = 300;
		public const float levelInfoPopupOffsetY = 0.1f;

		public const int boosterInfoPopupLifetime = 3000;
		/// <summary>
		/// Recharge time of a booster button; the bar fills in 20 steps, so it divides by 20.
		/// </summary>
		public const int boosterVerticalProgressbarTime = 30000;
		public const int boosterHorizontalProgressbarTime = 60000;

		public const int boosterWoodAmuletTime = 20000;
		public const int boosterStoneAmuletTime = 20000;
		public const int boosterRunspeedAmuletTime = 20000;
		public const int boosterJobspeedAmuletTime = 20000;
		public const int boosterWorkerRunspeedAmuletTime = 20000;
		public const int boosterWorkerJobspeedAmuletTime = 20000;
		public const int boosterWorkerAddAmuletTime = 30000;
		public const int boosterLevelupAmuletTime = 1000;
		public const int boosterGatherAmuletTime = 20000;
		public const int boosterProduceAmuletTime = 1000;
		public const int boosterProductionspeedAmuletTime = 20000;

		public const float booster_runspeed_amulet = 1.5f;
		public const float booster_jobspeed_amulet = 1.5f;
		/// <summary>
		/// Multiplies the production timers' length, so below 1 is faster.
		/// </summary>
		public const float booster_productionspeed_amulet = 0.5f;
		public const float booster_worker_runspeed_amulet = 1.5f;
		public const float booster_worker_jobspeed_amulet = 1.5f;
		/// <summary>
		/// Workers the booster adds; its end takes back one, so this stays 1.
		/// </summary>
		public const int booster_worker_add_amulet = 1;

		/// <summary>
		/// Logic variable prefixes: the wood and stone amulets raise the variables named prefix + 0, 1
		/// and 2 by the inc value while active.
		/// </summary>
		public const string boosterWoodAmuletVariable = "wood.amulet.bonus";
		public const string boosterStoneAmuletVariable = "stone.amulet.bonus";
		public const int boosterWoodAmuletIncValue = 1;
		public const int boosterStoneAmuletIncValue = 1;

		public const float WorkerSpeed = 0.03f;
		public const float CharacterSpeed = 0.025f;
	}
}
