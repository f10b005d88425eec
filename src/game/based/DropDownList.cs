namespace ni.game.based
{
	/// <summary>
	/// A value chosen in the editor from a named list of strings (the values registered with
	/// Core.registerEnumerationValue under enumName, e.g. "FontStyleEnum").
	/// </summary>
	public class DropDownList
	{
		private readonly string myEnumName;

		public string value { get; set; } = string.Empty;

		public DropDownList(string enumName)
		{
			myEnumName = enumName;
		}
	}
}
