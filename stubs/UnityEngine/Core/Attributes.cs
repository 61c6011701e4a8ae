// Stand-in for Unity's attributes that the game puts on its members: SerializeField, HideInInspector, RequireComponent
// (AddComponent adds the required components first) and ExecuteInEditMode.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type requiredType;

		/// <summary>
		/// Only the one-type constructor is here; Unity's RequireComponent also takes two or three
		/// types.
		/// </summary>
		public RequireComponent(Type requiredType)
		{
			this.requiredType = requiredType;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
