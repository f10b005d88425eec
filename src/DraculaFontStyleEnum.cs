/// <summary>
/// Maps 84 font-style names between three forms: plain strings, the nested Enum with explicit
/// values 0 to 83, and registration calls into ni.Core under the key NAME. fromString turns a name
/// into its Enum member by exact string comparison and throws on anything else. registerInCore
/// passes the same 84 names to ni.Core.registerEnumerationValue. All three lists run in one order,
/// so a name's position in fromString or registerInCore equals its Enum value. Adding or renaming a
/// style means editing all three lists together; otherwise a registered name may not parse back
/// through fromString.
/// </summary>
public static class DraculaFontStyleEnum {
  /// <summary>
  /// Key passed as the first argument of every registerInCore call. Its text is "FontStyleEnum",
  /// not the class name DraculaFontStyleEnum, so ni.Core receives this shorter string with each
  /// value.
  /// </summary>
  public const string NAME = "FontStyleEnum";

  /// <summary>
  /// Parses a style name with a chain of if-tests and returns at the first exact match. C# string
  /// == is ordinal and case-sensitive, with no trimming, so "system" or " System" match nothing and
  /// fall through to the throw. The 84 strings all differ, so the tests are mutually exclusive and
  /// their order affects only speed, not the result. Example: "ButtonFont" fails the first two
  /// tests and returns Enum.ButtonFont (value 2) on the third.
  /// </summary>
  public static DraculaFontStyleEnum.Enum fromString(string value) {
    // First of 84 tests, in the same order as the Enum values. A null value fails every test
    // because null == "System" is false, so it reaches the throw.
    if (value == "System") {
      return DraculaFontStyleEnum.Enum.System;
    }
    if (value == "SystemDebugYellowFont") {
      return DraculaFontStyleEnum.Enum.SystemDebugYellowFont;
    }
    if (value == "ButtonFont") {
      return DraculaFontStyleEnum.Enum.ButtonFont;
    }
    if (value == "ComicsText") {
      return DraculaFontStyleEnum.Enum.ComicsText;
    }
    if (value == "ComicsTextPharaon") {
      return DraculaFontStyleEnum.Enum.ComicsTextPharaon;
    }
    if (value == "ComicsTextArchitect") {
      return DraculaFontStyleEnum.Enum.ComicsTextArchitect;
    }
    if (value == "ComicsTextAdvisor") {
      return DraculaFontStyleEnum.Enum.ComicsTextAdvisor;
    }
    if (value == "BigFont") {
      return DraculaFontStyleEnum.Enum.BigFont;
    }
    // LevelGuiPopup0 and LevelGuiPopup1 differ only in their last character. The whole string must
    // match, giving values 8 and 9.
    if (value == "LevelGuiPopup0") {
      return DraculaFontStyleEnum.Enum.LevelGuiPopup0;
    }
    if (value == "LevelGuiPopup1") {
      return DraculaFontStyleEnum.Enum.LevelGuiPopup1;
    }
    if (value == "LevelGuiTitle") {
      return DraculaFontStyleEnum.Enum.LevelGuiTitle;
    }
    if (value == "GuiNumberTasks") {
      return DraculaFontStyleEnum.Enum.GuiNumberTasks;
    }
    // With the Num suffix this name is value 12. The same text without Num is tested further down
    // and yields value 49. Because == compares whole strings, neither can be taken for the other,
    // whatever order the tests are in.
    if (value == "BrushtypeSemiboldNormalWhite28_UnderlayBlackNum") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite28_UnderlayBlackNum;
    }
    if (value == "GuiNumberLevel") {
      return DraculaFontStyleEnum.Enum.GuiNumberLevel;
    }
    if (value == "GuiResources") {
      return DraculaFontStyleEnum.Enum.GuiResources;
    }
    if (value == "GuiResources_2") {
      return DraculaFontStyleEnum.Enum.GuiResources_2;
    }
    if (value == "Title_houses") {
      return DraculaFontStyleEnum.Enum.Title_houses;
    }
    if (value == "Briefing") {
      return DraculaFontStyleEnum.Enum.Briefing;
    }
    if (value == "TextTab") {
      return DraculaFontStyleEnum.Enum.TextTab;
    }
    if (value == "TextTab_pink") {
      return DraculaFontStyleEnum.Enum.TextTab_pink;
    }
    if (value == "PlayerName") {
      return DraculaFontStyleEnum.Enum.PlayerName;
    }
    if (value == "TextDesc") {
      return DraculaFontStyleEnum.Enum.TextDesc;
    }
    if (value == "LobbyMode") {
      return DraculaFontStyleEnum.Enum.LobbyMode;
    }
    // TextDesc (value 21) and TextDesc_extra (value 23) share a prefix, but whole-string
    // comparison keeps them apart. LobbyMode, value 22, sits between them.
    if (value == "TextDesc_extra") {
      return DraculaFontStyleEnum.Enum.TextDesc_extra;
    }
    // The lobby names begin with a lowercase letter. Input such as "LobbyUserName" matches nothing
    // here and throws, since the comparison is case-sensitive.
    if (value == "lobbyUserName") {
      return DraculaFontStyleEnum.Enum.lobbyUserName;
    }
    if (value == "lobbyBtn_2") {
      return DraculaFontStyleEnum.Enum.lobbyBtn_2;
    }
    if (value == "lobbyExit") {
      return DraculaFontStyleEnum.Enum.lobbyExit;
    }
    // lobbyBtn is tested after lobbyBtn_2, but this causes no wrong match. A test succeeds only on
    // the full string, so "lobbyBtn" fails the lobbyBtn_2 test and returns value 27 here.
    if (value == "lobbyBtn") {
      return DraculaFontStyleEnum.Enum.lobbyBtn;
    }
    // Matched only as the exact text "Coints". WinPopupCoints below contains the same text but is
    // a separate whole-string test with value 32.
    if (value == "Coints") {
      return DraculaFontStyleEnum.Enum.Coints;
    }
    if (value == "options_btn") {
      return DraculaFontStyleEnum.Enum.options_btn;
    }
    if (value == "options_btn_2") {
      return DraculaFontStyleEnum.Enum.options_btn_2;
    }
    if (value == "WinPopupText") {
      return DraculaFontStyleEnum.Enum.WinPopupText;
    }
    if (value == "WinPopupCoints") {
      return DraculaFontStyleEnum.Enum.WinPopupCoints;
    }
    // The three ActionPopup names, values 33 to 35, share a prefix. Each needs its full text to
    // match.
    if (value == "ActionPopupTitle") {
      return DraculaFontStyleEnum.Enum.ActionPopupTitle;
    }
    if (value == "ActionPopupBlue") {
      return DraculaFontStyleEnum.Enum.ActionPopupBlue;
    }
    if (value == "ActionPopupDescription") {
      return DraculaFontStyleEnum.Enum.ActionPopupDescription;
    }
    if (value == "ConfirmationWindowText") {
      return DraculaFontStyleEnum.Enum.ConfirmationWindowText;
    }
    if (value == "BrushtypeSemiboldNormalGreen19") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalGreen19;
    }
    if (value == "BrushtypeSemiboldNormalGray21_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalGray21_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalYellow21_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalYellow21_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalGreen21_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalGreen21_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue;
    }
    // This name ends in _Underlay with nothing after it. It is matched exactly as written and
    // gives value 42.
    if (value == "BrushtypeSemiboldNormalYellow22_Underlay") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalYellow22_Underlay;
    }
    if (value == "BrushtypeSemiboldNormalTurquoise25") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalTurquoise25;
    }
    if (value == "BrushtypeSemiboldNormalBlue25") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalBlue25;
    }
    if (value == "BrushtypeSemiboldNormalYellow25_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalYellow25_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalYellow26_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalYellow26_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue;
    }
    if (value == "BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue;
    }
    // Sibling of the Num-suffixed name tested earlier. This exact text yields value 49, not 12.
    if (value == "BrushtypeSemiboldNormalWhite28_UnderlayBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite28_UnderlayBlack;
    }
    if (value == "BrushtypeSemiboldNormalYellow28_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalYellow28_UnderlayBlue;
    }
    if (value == "BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue;
    }
    if (value == "BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue;
    }
    // BrushtypeSemiboldDarkBlue32 and BrushtypeSemiboldBlue32 lack the Normal segment carried by
    // names such as BrushtypeSemiboldNormalDarkBlue34. Callers must pass them without it, or the
    // lookup throws.
    if (value == "BrushtypeSemiboldDarkBlue32") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldDarkBlue32;
    }
    if (value == "BrushtypeSemiboldBlue32") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldBlue32;
    }
    if (value == "BrushtypeSemiboldNormalDarkBlue34") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalDarkBlue34;
    }
    if (value == "BrushtypeSemiboldYellow36_Outline") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldYellow36_Outline;
    }
    if (value == "BrushtypeSemiboldNormalDarkBlue36") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalDarkBlue36;
    }
    if (value == "BrushtypeSemiboldNormalPurple32") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalPurple32;
    }
    if (value == "BrushtypeSemiboldNormalWhite38_OutlineBlack") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite38_OutlineBlack;
    }
    if (value == "BrushtypeSemiboldBlue38") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldBlue38;
    }
    if (value == "BrushtypeSemiboldNormalDarkBlue40") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalDarkBlue40;
    }
    if (value == "BrushtypeSemiboldNormalDarkBlue44") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalDarkBlue44;
    }
    // Purple40 (63) is tested and numbered apart from Purple32 (58). The names here are not sorted
    // by any part of their text, so read value order from the Enum, not from the names.
    if (value == "BrushtypeSemiboldNormalPurple40") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalPurple40;
    }
    if (value == "BrushtypeSemiboldNormalWhite40_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite40_UnderlayBlue;
    }
    if (value == "BrushtypeSemiboldNormalWhite40_UnderlayPurple") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite40_UnderlayPurple;
    }
    if (value == "BrushtypeSemiboldNormalWhite45_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite45_UnderlayBlue;
    }
    if (value == "BrushtypeSemiboldNormalWhite45_UnderlayPurple") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite45_UnderlayPurple;
    }
    if (value == "BrushtypeSemiboldNormalWhite48") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite48;
    }
    if (value == "BrushtypeSemiboldNormalWhite50_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite50_UnderlayBlue;
    }
    if (value == "BrushtypeSemiboldNormalWhite50_UnderlayPurple") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite50_UnderlayPurple;
    }
    if (value == "BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue;
    }
    if (value == "BrushtypeSemiboldNormalBlue62") {
      return DraculaFontStyleEnum.Enum.BrushtypeSemiboldNormalBlue62;
    }
    // The Segoeuib names, values 73 to 76, follow the same exact-match rule. Letters and digits
    // inside them are compared as plain characters.
    if (value == "SegoeuibNormalWhite14") {
      return DraculaFontStyleEnum.Enum.SegoeuibNormalWhite14;
    }
    if (value == "SegoeuibBoldBlack19") {
      return DraculaFontStyleEnum.Enum.SegoeuibBoldBlack19;
    }
    if (value == "SegoeuibNormalFDE449_26") {
      return DraculaFontStyleEnum.Enum.SegoeuibNormalFDE449_26;
    }
    if (value == "SegoeuibBoldWhite40_UnderlayTurquoise") {
      return DraculaFontStyleEnum.Enum.SegoeuibBoldWhite40_UnderlayTurquoise;
    }
    // The Bips names fill the last values, 77 to 83, in the same order here as in the Enum and in
    // registerInCore.
    if (value == "BipsNormalGreen18_UnderlayDarkGreen") {
      return DraculaFontStyleEnum.Enum.BipsNormalGreen18_UnderlayDarkGreen;
    }
    if (value == "BipsNormalRed18_UnderlayDarkRed") {
      return DraculaFontStyleEnum.Enum.BipsNormalRed18_UnderlayDarkRed;
    }
    if (value == "BipsNormalWhite18_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BipsNormalWhite18_UnderlayBlue;
    }
    if (value == "BipsNormalRed26_UnderlayDarkRed") {
      return DraculaFontStyleEnum.Enum.BipsNormalRed26_UnderlayDarkRed;
    }
    if (value == "BipsNormalYellow26_UnderlayBrown") {
      return DraculaFontStyleEnum.Enum.BipsNormalYellow26_UnderlayBrown;
    }
    if (value == "BipsNormalLightBlue26_UnderlayBlue") {
      return DraculaFontStyleEnum.Enum.BipsNormalLightBlue26_UnderlayBlue;
    }
    // Last test. An input matching this name needs 84 comparisons, and an unknown input also runs
    // through all 84 tests before the throw below.
    if (value == "BipsNormalWhite36_UnderlayTurquoise") {
      return DraculaFontStyleEnum.Enum.BipsNormalWhite36_UnderlayTurquoise;
    }
    // Reached only when no test matched, which includes null, empty and differently cased input.
    // The message appends the input. For null, string concatenation adds nothing, so the message
    // ends right after the colon and space.
    throw new ni.exceptions.IllegalArgumentException("wrong enum value: " + value);
  }

  /// <summary>
  /// Nested enum whose members are numbered explicitly from 0 to 83 with no gaps, in the same order
  /// as the fromString tests and the registerInCore calls. Because each number is written out,
  /// moving a line does not change any member's integer value. A new member needs an unused number
  /// and must also be added to both methods. Inside DraculaFontStyleEnum the simple name Enum
  /// refers to this nested type, so System.Enum must be written in full within this class.
  /// </summary>
  public enum Enum {
    /// <summary>
    /// Within this enum's body the member name System hides the System namespace. A reference to
    /// that namespace here would need the global:: prefix.
    /// </summary>
    System = 0,
    SystemDebugYellowFont = 1,
    ButtonFont = 2,
    ComicsText = 3,
    ComicsTextPharaon = 4,
    ComicsTextArchitect = 5,
    ComicsTextAdvisor = 6,
    BigFont = 7,
    LevelGuiPopup0 = 8,
    LevelGuiPopup1 = 9,
    LevelGuiTitle = 10,
    GuiNumberTasks = 11,
    /// <summary>
    /// Value 12 sits between GuiNumberTasks and GuiNumberLevel. Its integer differs from the
    /// similarly named member at 49.
    /// </summary>
    BrushtypeSemiboldNormalWhite28_UnderlayBlackNum = 12,
    GuiNumberLevel = 13,
    GuiResources = 14,
    GuiResources_2 = 15,
    Title_houses = 16,
    Briefing = 17,
    TextTab = 18,
    TextTab_pink = 19,
    PlayerName = 20,
    TextDesc = 21,
    LobbyMode = 22,
    TextDesc_extra = 23,
    lobbyUserName = 24,
    lobbyBtn_2 = 25,
    lobbyExit = 26,
    lobbyBtn = 27,
    Coints = 28,
    options_btn = 29,
    options_btn_2 = 30,
    WinPopupText = 31,
    WinPopupCoints = 32,
    ActionPopupTitle = 33,
    ActionPopupBlue = 34,
    ActionPopupDescription = 35,
    ConfirmationWindowText = 36,
    BrushtypeSemiboldNormalGreen19 = 37,
    BrushtypeSemiboldNormalGray21_UnderlayBlack = 38,
    BrushtypeSemiboldNormalYellow21_UnderlayBlack = 39,
    BrushtypeSemiboldNormalGreen21_UnderlayBlack = 40,
    BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue = 41,
    BrushtypeSemiboldNormalYellow22_Underlay = 42,
    BrushtypeSemiboldNormalTurquoise25 = 43,
    BrushtypeSemiboldNormalBlue25 = 44,
    BrushtypeSemiboldNormalYellow25_UnderlayBlack = 45,
    BrushtypeSemiboldNormalYellow26_UnderlayBlack = 46,
    BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue = 47,
    BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue = 48,
    BrushtypeSemiboldNormalWhite28_UnderlayBlack = 49,
    BrushtypeSemiboldNormalYellow28_UnderlayBlue = 50,
    BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue = 51,
    BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue = 52,
    BrushtypeSemiboldDarkBlue32 = 53,
    BrushtypeSemiboldBlue32 = 54,
    BrushtypeSemiboldNormalDarkBlue34 = 55,
    BrushtypeSemiboldYellow36_Outline = 56,
    BrushtypeSemiboldNormalDarkBlue36 = 57,
    BrushtypeSemiboldNormalPurple32 = 58,
    BrushtypeSemiboldNormalWhite38_OutlineBlack = 59,
    BrushtypeSemiboldBlue38 = 60,
    BrushtypeSemiboldNormalDarkBlue40 = 61,
    BrushtypeSemiboldNormalDarkBlue44 = 62,
    BrushtypeSemiboldNormalPurple40 = 63,
    BrushtypeSemiboldNormalWhite40_UnderlayBlue = 64,
    BrushtypeSemiboldNormalWhite40_UnderlayPurple = 65,
    BrushtypeSemiboldNormalWhite45_UnderlayBlue = 66,
    BrushtypeSemiboldNormalWhite45_UnderlayPurple = 67,
    BrushtypeSemiboldNormalWhite48 = 68,
    BrushtypeSemiboldNormalWhite50_UnderlayBlue = 69,
    BrushtypeSemiboldNormalWhite50_UnderlayPurple = 70,
    BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue = 71,
    BrushtypeSemiboldNormalBlue62 = 72,
    SegoeuibNormalWhite14 = 73,
    SegoeuibBoldBlack19 = 74,
    SegoeuibNormalFDE449_26 = 75,
    SegoeuibBoldWhite40_UnderlayTurquoise = 76,
    BipsNormalGreen18_UnderlayDarkGreen = 77,
    BipsNormalRed18_UnderlayDarkRed = 78,
    BipsNormalWhite18_UnderlayBlue = 79,
    BipsNormalRed26_UnderlayDarkRed = 80,
    BipsNormalYellow26_UnderlayBrown = 81,
    BipsNormalLightBlue26_UnderlayBlue = 82,
    /// <summary>
    /// Highest value, 83. The enum has 84 members in total, matching the 84 fromString tests and
    /// the 84 registration calls.
    /// </summary>
    BipsNormalWhite36_UnderlayTurquoise = 83
  }

  /// <summary>
  /// Passes NAME with each of the 84 style names to ni.Core.registerEnumerationValue, one call per
  /// Enum member in ascending value order. The names are string literals, not derived from the
  /// Enum, so a renamed member must also be renamed here by hand. These strings and those in
  /// fromString must agree, or a name sent to ni.Core would not parse back.
  /// </summary>
  public static void registerInCore() {
    // Registration begins with System, matching Enum value 0.
    ni.Core.registerEnumerationValue(NAME, "System");
    ni.Core.registerEnumerationValue(NAME, "SystemDebugYellowFont");
    ni.Core.registerEnumerationValue(NAME, "ButtonFont");
    ni.Core.registerEnumerationValue(NAME, "ComicsText");
    ni.Core.registerEnumerationValue(NAME, "ComicsTextPharaon");
    ni.Core.registerEnumerationValue(NAME, "ComicsTextArchitect");
    ni.Core.registerEnumerationValue(NAME, "ComicsTextAdvisor");
    ni.Core.registerEnumerationValue(NAME, "BigFont");
    ni.Core.registerEnumerationValue(NAME, "LevelGuiPopup0");
    ni.Core.registerEnumerationValue(NAME, "LevelGuiPopup1");
    ni.Core.registerEnumerationValue(NAME, "LevelGuiTitle");
    ni.Core.registerEnumerationValue(NAME, "GuiNumberTasks");
    // Thirteenth call, matching Enum value 12. The name without Num is registered separately
    // further down, at the position of value 49.
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayBlackNum");
    ni.Core.registerEnumerationValue(NAME, "GuiNumberLevel");
    ni.Core.registerEnumerationValue(NAME, "GuiResources");
    ni.Core.registerEnumerationValue(NAME, "GuiResources_2");
    ni.Core.registerEnumerationValue(NAME, "Title_houses");
    ni.Core.registerEnumerationValue(NAME, "Briefing");
    ni.Core.registerEnumerationValue(NAME, "TextTab");
    ni.Core.registerEnumerationValue(NAME, "TextTab_pink");
    ni.Core.registerEnumerationValue(NAME, "PlayerName");
    ni.Core.registerEnumerationValue(NAME, "TextDesc");
    ni.Core.registerEnumerationValue(NAME, "LobbyMode");
    ni.Core.registerEnumerationValue(NAME, "TextDesc_extra");
    ni.Core.registerEnumerationValue(NAME, "lobbyUserName");
    ni.Core.registerEnumerationValue(NAME, "lobbyBtn_2");
    ni.Core.registerEnumerationValue(NAME, "lobbyExit");
    ni.Core.registerEnumerationValue(NAME, "lobbyBtn");
    ni.Core.registerEnumerationValue(NAME, "Coints");
    ni.Core.registerEnumerationValue(NAME, "options_btn");
    ni.Core.registerEnumerationValue(NAME, "options_btn_2");
    ni.Core.registerEnumerationValue(NAME, "WinPopupText");
    ni.Core.registerEnumerationValue(NAME, "WinPopupCoints");
    ni.Core.registerEnumerationValue(NAME, "ActionPopupTitle");
    ni.Core.registerEnumerationValue(NAME, "ActionPopupBlue");
    ni.Core.registerEnumerationValue(NAME, "ActionPopupDescription");
    ni.Core.registerEnumerationValue(NAME, "ConfirmationWindowText");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen19");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGray21_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow21_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen21_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite22_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow22_Underlay");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalTurquoise25");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalBlue25");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow25_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow26_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite28_UnderlayBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalYellow28_UnderlayBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalGreen28_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBoldYellow31_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldDarkBlue32");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBlue32");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue34");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldYellow36_Outline");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue36");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalPurple32");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite38_OutlineBlack");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldBlue38");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue40");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalDarkBlue44");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalPurple40");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite40_UnderlayBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite40_UnderlayPurple");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite45_UnderlayBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite45_UnderlayPurple");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite48");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite50_UnderlayBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite50_UnderlayPurple");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalWhite62_UnderlayDarkBlue");
    ni.Core.registerEnumerationValue(NAME, "BrushtypeSemiboldNormalBlue62");
    ni.Core.registerEnumerationValue(NAME, "SegoeuibNormalWhite14");
    ni.Core.registerEnumerationValue(NAME, "SegoeuibBoldBlack19");
    ni.Core.registerEnumerationValue(NAME, "SegoeuibNormalFDE449_26");
    ni.Core.registerEnumerationValue(NAME, "SegoeuibBoldWhite40_UnderlayTurquoise");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalGreen18_UnderlayDarkGreen");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalRed18_UnderlayDarkRed");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalWhite18_UnderlayBlue");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalRed26_UnderlayDarkRed");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalYellow26_UnderlayBrown");
    ni.Core.registerEnumerationValue(NAME, "BipsNormalLightBlue26_UnderlayBlue");
    // Last call, matching value 83. After it all 84 names have been sent under NAME.
    ni.Core.registerEnumerationValue(NAME, "BipsNormalWhite36_UnderlayTurquoise");
  }
}
