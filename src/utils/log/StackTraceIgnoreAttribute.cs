using System;

namespace ni.utils.log
{
	/// <summary>
	/// Marks a logging wrapper whose frame a reported stack trace leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class StackTraceIgnoreAttribute : Attribute
	{
	}
}
