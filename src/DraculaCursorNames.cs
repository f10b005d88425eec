/// <summary>
/// Names of the cursor textures, in the order of their indices for CursorManager.setCursor.
/// </summary>
public static class DraculaCursorNames {
	public static string[] getCursorNames() {
		return new string[] { "cursor0" };
	}
}
