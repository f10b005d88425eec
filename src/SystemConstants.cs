/// <summary>
/// Loads a fixed set of settings once, from the JSON text resource at Config/sysConfig, when the
/// class is first used, and exposes each setting as a read-only static property. Each property is
/// backed by a private static field whose initializer calls one of four typed readers (getInt,
/// getFloat, getBool, getString), which look the key up in the shared json serializer. Static field
/// initializers run in declaration order, so strResPath and json must stay above every setting
/// field. A missing key, or a node without a value, is logged by its key alone and yields 0, 0f,
/// false or null.
/// </summary>
public static class SystemConstants
{
	/// <summary>
	/// Resource path of the settings file, written without an extension; it must be initialized
	/// before json, which is declared right after it and reads it.
	/// </summary>
	private static ni.utils.str.Str strResPath = ni.utils.str.Str.create ("Config/sysConfig");
	/// <summary>
	/// Created once and shared by all four readers below. Every setting field's initializer needs
	/// it to be non-null at that point, which holds only because it is declared before them.
	/// </summary>
	private static ni.serialization.JsonSerializer json = ni.serialization.JsonSerializer.createFromTextFile (strResPath, true);

	public static string bootManagerClass { get { return _bootManagerClass; } }
	/// <summary>
	/// Like every setting below, this is read once during type initialization; an absent key leaves
	/// it null and writes only the key name to the Unity log.
	/// </summary>
	private static string _bootManagerClass = getString ("bootManagerClass");

	public static string comment { get { return _comment; } }
	private static string _comment = getString ("comment");

	public static bool CollectorsEdition { get { return _CollectorsEdition; } }
	private static bool _CollectorsEdition = getBool ("CollectorsEdition");

	public static string CollectorsEditionPostfix { get { return _CollectorsEditionPostfix; } }
	/// <summary>
	/// Both edition postfixes are always loaded, whatever CollectorsEdition holds; this class never
	/// chooses between them.
	/// </summary>
	private static string _CollectorsEditionPostfix = getString ("CollectorsEditionPostfix");

	public static string StandardEditionPostfix { get { return _StandardEditionPostfix; } }
	private static string _StandardEditionPostfix = getString ("StandardEditionPostfix");

	public static bool DebugMode { get { return _DebugMode; } }
	private static bool _DebugMode = getBool ("DebugMode");

	public static bool ShowFPS { get { return _ShowFPS; } }
	private static bool _ShowFPS = getBool ("ShowFPS");

	public static bool RuntimeLogging { get { return _RuntimeLogging; } }
	private static bool _RuntimeLogging = getBool ("RuntimeLogging");

	public static int vSyncCount { get { return _vSyncCount; } }
	private static int _vSyncCount = getInt ("vSyncCount");

	public static float ThreeStarsLevelTimeMul { get { return _ThreeStarsLevelTimeMul; } }
	private static float _ThreeStarsLevelTimeMul = getFloat("ThreeStarsLevelTimeMul");

	public static bool useLocalizationXML { get { return _useLocalizationXML; } }
	private static bool _useLocalizationXML = getBool ("useLocalizationXML");

	public static bool ShowLogger { get { return _ShowLogger; } }
	private static bool _ShowLogger = getBool ("ShowLogger");

	public static int TargetFrameRate { get { return _TargetFrameRate; } }
	private static int _TargetFrameRate = getInt ("TargetFrameRate");

	public static bool CheatMode { get { return _CheatMode; } }
	private static bool _CheatMode = getBool ("CheatMode");

	public static string SavesPathCE_Windows { get { return _SavesPathCE_Windows; } }
	/// <summary>
	/// All four save paths are loaded; none is picked by edition or platform here.
	/// </summary>
	private static string _SavesPathCE_Windows = getString ("SavesPathCE_Windows");

	public static string SavesPathSE_Windows { get { return _SavesPathSE_Windows; } }
	private static string _SavesPathSE_Windows = getString ("SavesPathSE_Windows");

	public static string SavesPathCE_OSX { get { return _SavesPathCE_OSX; } }
	private static string _SavesPathCE_OSX = getString ("SavesPathCE_OSX");

	public static string SavesPathSE_OSX { get { return _SavesPathSE_OSX; } }
	private static string _SavesPathSE_OSX = getString ("SavesPathSE_OSX");

	public static int LevelsNumber { get { return _LevelsNumber; } }
	private static int _LevelsNumber = getInt ("LevelsNumber");

	public static int ExtraLevelsNumber { get { return _ExtraLevelsNumber; } }
	private static int _ExtraLevelsNumber = getInt ("ExtraLevelsNumber");

	public static int MaxPlayerProfilesNumber { get { return _MaxPlayerProfilesNumber; } }
	private static int _MaxPlayerProfilesNumber = getInt ("MaxPlayerProfilesNumber");

	public static int MaxPlayerNameLength { get { return _MaxPlayerNameLength; } }
	private static int _MaxPlayerNameLength = getInt ("MaxPlayerNameLength");

	public static float TwoStarsTimeRatio { get { return _TwoStarsTimeRatio; } }
	private static float _TwoStarsTimeRatio = getFloat ("TwoStarsTimeRatio");

	public static float OneStarTimeRatio { get { return _OneStarTimeRatio; } }
	private static float _OneStarTimeRatio = getFloat ("OneStarTimeRatio");

	public static bool PlaySound { get { return _PlaySound; } }
	private static bool _PlaySound = getBool ("PlaySound");

	public static bool PlayMusic { get { return _PlayMusic; } }
	private static bool _PlayMusic = getBool ("PlayMusic");

	public static bool ShowHints { get { return _ShowHints; } }
	private static bool _ShowHints = getBool ("ShowHints");

	public static string Locale { get { return _Locale; } }
	private static string _Locale = getString ("Locale");

	public static bool ShowSplash1 { get { return _ShowSplash1; } }
	private static bool _ShowSplash1 = getBool("ShowSplash1");

	public static bool ShowSplash2 { get { return _ShowSplash2; } }
	private static bool _ShowSplash2 = getBool("ShowSplash2");

	public static bool ShowSplash3 { get { return _ShowSplash3; } }
	private static bool _ShowSplash3 = getBool("ShowSplash3");

	public static bool ShowSplash4 { get { return _ShowSplash4; } }
	private static bool _ShowSplash4 = getBool("ShowSplash4");

	public static int SplashTimeout { get { return _SplashTimeout; } }
	private static int _SplashTimeout = getInt("SplashTimeout");

	public static bool ShowLevelGrid { get { return _ShowLevelGrid; } }
	private static bool _ShowLevelGrid = getBool ("ShowLevelGrid");

	public static string CompanyName { get { return _CompanyName; } }
	private static string _CompanyName = getString ("CompanyName");

	public static string ProductName { get { return _ProductName; } }
	private static string _ProductName = getString ("ProductName");

    public static string splashLevel { get { return _splashLevel; } }
	private static string _splashLevel = getString ("splashLevel");

	public static string splashLevel2 { get { return _splashLevel2; } }
	private static string _splashLevel2 = getString("splashLevel2");

	public static string splashLevel3 { get { return _splashLevel3; } }
	private static string _splashLevel3 = getString("splashLevel3");

	public static string splashLevel4 { get { return _splashLevel4; } }
	private static string _splashLevel4 = getString("splashLevel4");

	public static string startLevel { get { return _startLevel; } }
	private static string _startLevel = getString ("startLevel");

	public static string startLevelCollectorsEdition { get { return _startLevelCollectorsEdition; } }
	private static string _startLevelCollectorsEdition = getString ("startLevelCollectorsEdition");

    public static float HoverColorOffsetRed { get { return _HoverColorOffsetRed; } }
	private static float _HoverColorOffsetRed = getFloat ("HoverColorOffsetRed");

	public static float HoverColorOffsetGreen { get { return _HoverColorOffsetGreen; } }
	private static float _HoverColorOffsetGreen = getFloat ("HoverColorOffsetGreen");

	public static float HoverColorOffsetBlue { get { return _HoverColorOffsetBlue; } }
	private static float _HoverColorOffsetBlue = getFloat ("HoverColorOffsetBlue");

	public static string HoverColorMultiplier { get { return _HoverColorMultiplier; } }
	/// <summary>
	/// Read with getString, so callers receive the raw text rather than a number, unlike the three
	/// float offsets above it.
	/// </summary>
	private static string _HoverColorMultiplier = getString ("HoverColorMultiplier");

	public static float DarkenHSLAHue { get { return _DarkenHSLAHue; } }
	private static float _DarkenHSLAHue = getFloat ("DarkenHSLAHue");

	public static float DarkenHSLASaturation { get { return _DarkenHSLASaturation; } }
	private static float _DarkenHSLASaturation = getFloat ("DarkenHSLASaturation");

	public static float DarkenHSLALightness { get { return _DarkenHSLALightness; } }
	private static float _DarkenHSLALightness = getFloat ("DarkenHSLALightness");

	public static string AutoGeneratedCodeDestination { get { return _AutoGeneratedCodeDestination; } }
	private static string _AutoGeneratedCodeDestination = getString ("AutoGeneratedCodeDestination");

	public static string SourceFolder { get { return _SourceFolder; } }
	private static string _SourceFolder = getString ("SourceFolder");

	public static bool CameraStretch { get { return _CameraStretch; } }
	private static bool _CameraStretch = getBool ("CameraStretch");

	public static bool AdjustCamera { get { return _AdjustCamera; } }
	private static bool _AdjustCamera = getBool ("AdjustCamera");

	public static string DefaultButtonHoverSound { get { return _DefaultButtonHoverSound; } }
	private static string _DefaultButtonHoverSound = getString ("DefaultButtonHoverSound");

	public static string DefaultButtonClickSound { get { return _DefaultButtonClickSound; } }
	private static string _DefaultButtonClickSound = getString ("DefaultButtonClickSound");

	public static string DefaultCheckboxHoverSound { get { return _DefaultCheckboxHoverSound; } }
	private static string _DefaultCheckboxHoverSound = getString ("DefaultCheckboxHoverSound");

	public static string DefaultCheckboxClickSound { get { return _DefaultCheckboxClickSound; } }
	private static string _DefaultCheckboxClickSound = getString ("DefaultCheckboxClickSound");

	public static string MeshAnimatorShader { get { return _MeshAnimatorShader; } }
	private static string _MeshAnimatorShader = getString ("MeshAnimatorShader");
	
	public static bool UseDigitGrouping { get { return _UseDigitGrouping; } }
	private static bool _UseDigitGrouping = getBool ("UseDigitGrouping");

	/// <summary>
	/// Reads key as an int from the shared json document. A node whose text is "60" yields 60, and
	/// a missing key yields 0 after logging the key name. Text that NIMathUtils.TryParse rejects
	/// logs an error naming the key, and the method then returns the out value that TryParse
	/// produced.
	/// </summary>
	private static int getInt(string key) {
		ni.utils.json.JSONNode jsonNode = json.getJSONNode (key);
		int result = 0;
		// A missing node and a node with a null Value both count as absent; this case goes through
		// Debug.Log, not LogError.
		if (jsonNode == null || jsonNode.Value == null) {
			UnityEngine.Debug.Log (key);
			return 0; 
		}
		if (!ni.utils.math.NIMathUtils.TryParse (jsonNode.Value, out result)) {
			UnityEngine.Debug.LogError ("Error parsing Int! Key: \"" + key + "\"");
		}
		return result;
	}

	/// <summary>
	/// Same lookup and fallback rules as getInt, but parsing a float, so a missing key yields 0f.
	/// </summary>
	private static float getFloat(string key) {
		ni.utils.json.JSONNode jsonNode = json.getJSONNode (key);
		float result = 0;
		if (jsonNode == null || jsonNode.Value == null) {
			UnityEngine.Debug.Log (key);
			return 0; 
		}
		if (!ni.utils.math.NIMathUtils.TryParse (jsonNode.Value, out result)) {
			UnityEngine.Debug.LogError ("Error parsing Float! Key: \"" + key + "\"");
		}
		return result;
	}

	/// <summary>
	/// Lowercases the node's text and parses it with bool.Parse, so "TRUE" gives true. Absent keys
	/// give false, and text other than true or false throws FormatException instead of being
	/// logged.
	/// </summary>
	private static bool getBool(string key) {
		ni.utils.json.JSONNode jsonNode = json.getJSONNode (key);
		if (jsonNode == null || jsonNode.Value == null) {
			UnityEngine.Debug.Log (key);
			return false; 
		}
		// An exception thrown here propagates out of the static initializer, so the first access
		// to any SystemConstants member fails with TypeInitializationException.
		return bool.Parse (jsonNode.Value.ToLower ());
	}

	/// <summary>
	/// Returns the node's text unchanged; an absent key returns null, not an empty string, so users
	/// of the string properties must allow for null.
	/// </summary>
	private static string getString(string key) {
		ni.utils.json.JSONNode jsonNode = json.getJSONNode (key);
		if (jsonNode == null || jsonNode.Value == null) {
			UnityEngine.Debug.Log (key);
			return null;
		}
		return jsonNode.Value;
	}
}
