// Stand-in for the Unity engine's attributes that src puts on its classes and fields: markers only.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
