using System;

namespace ni.game.based
{
	/// <summary>
	/// Marks a method the editor offers as a button on the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ButtonAttribute : Attribute
	{
	}
}
