using System;

namespace ni.utils.log
{
	/// <summary>
	/// Marks a logging method that writes to Unity's console only, not through NILogger.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class LogUnityOnlyAttribute : Attribute
	{
	}
}
