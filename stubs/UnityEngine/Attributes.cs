// Stand-in for the Unity engine (inspector and component attributes), written for this project.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The Header and Space constructors here drop their argument, while Unity's attributes keep it
	/// in a public header or height field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspectorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_type;
		public RequireComponent(Type requiredComponent) { m_type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }
}
