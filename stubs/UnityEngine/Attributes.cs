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

	/// <summary>AddComponent adds the required component first when the object lacks it.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}
