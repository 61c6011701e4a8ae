// Stand-in only (not a Unity type): just before a MonoBehaviour awakes, each field that the editor would have filled (public or
// [SerializeField], not [HideInInspector], of a GameObject or Component type) and that is still null gets a blank child
// GameObject named after the field, carrying that component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, List<FieldInfo>> fieldsByType = new Dictionary<Type, List<FieldInfo>>();
		// The types being filled right now, so that a type holding its own type (or a cycle of them) stops.
		static readonly HashSet<Type> filling = new HashSet<Type>();

		internal static void Fill(MonoBehaviour behaviour)
		{
			Type type = behaviour.GetType();
			if (!filling.Add(type))
			{
				return;
			}
			try
			{
				foreach (FieldInfo field in Fields(type))
				{
					if (field.GetValue(behaviour) == null && !filling.Contains(field.FieldType) && !behaviour.destroyed)
					{
						field.SetValue(behaviour, Make(behaviour, field.Name, field.FieldType));
					}
				}
			}
			finally
			{
				filling.Remove(type);
			}
		}

		static List<FieldInfo> Fields(Type type)
		{
			if (fieldsByType.TryGetValue(type, out List<FieldInfo> fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					if (Cloner.IsSerializedField(field) && !field.IsDefined(typeof(HideInInspector), false) && CanMake(field.FieldType))
					{
						fields.Add(field);
					}
				}
			}
			fieldsByType[type] = fields;
			return fields;
		}

		static bool CanMake(Type type)
		{
			if (type == typeof(GameObject))
			{
				return true;
			}
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		static object Make(MonoBehaviour owner, string name, Type type)
		{
			Transform parent = owner.transform;
			GameObject child = new GameObject(name, parent is RectTransform || type == typeof(RectTransform));
			child.placeholder = true;
			child.transformComponent.Detach();
			child.transformComponent.Attach(parent, -1);
			if (type == typeof(GameObject))
			{
				return child;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return child.transformComponent;
			}
			return child.AddComponent(type);
		}
	}
}
