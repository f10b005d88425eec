/// <summary>
/// The checkbox skins, registered with the core under NAME for the editor's checkbox skin list.
/// </summary>
public static class DraculaCheckboxSkinEnum {
	public const string NAME = "CheckboxSkinEnum";

	public static void registerInCore() {
		ni.Core.registerEnumerationValue(NAME, "check0");
	}
}
