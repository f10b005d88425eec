/// <summary>
/// The button skins, the mesh animators of buttons, registered with the core under NAME for the
/// editor's button skin list.
/// </summary>
public static class DraculaButtonSkinEnum {
	public const string NAME = "ButtonSkinEnum";

	private static readonly string[] myNames = {
		"btn0", "btn1", "btn2", "btn3", "btn4", "btn5", "btn6", "btn7", "btn8", "btn9", "btn10", "btn11",
		"btnbonusactive", "btnchangebonus", "btncraft0", "btncraft1", "btncraft2", "btngsheader0",
		"btnprofileactive", "btnprofilenoactive", "btnsmall0", "craftbtn0", "dpbonusbtn0", "dpbonusbtn1",
		"btngamemap1", "btngamemap2", "comicsbtn1", "comicsbtn2", "lobbybtnsmall0", "lobbybtnsmall1",
	};

	public static void registerInCore() {
		for (int i = 0; i < myNames.Length; i++) {
			ni.Core.registerEnumerationValue(NAME, myNames[i]);
		}
	}
}
