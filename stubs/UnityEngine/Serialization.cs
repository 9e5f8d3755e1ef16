// Stand-in for Unity's serializer: which fields are serialized, copying them on Instantiate, defaults and scene placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks a stand-in type whose empty serialized fields in a scene get a blank placeholder.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class StandInAttribute : Attribute { }

	internal static class Serialization
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				FieldInfo[] fields;
				if (fieldCache.TryGetValue(type, out fields)) return fields;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(Flags))
						if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
							&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
							&& IsSerializable(f.FieldType))
							list.Add(f);
				return fieldCache[type] = list.ToArray();
			}
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsSerializable;
		}

		internal static bool IsStandIn(Type t)
		{
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.IsDefined(typeof(StandInAttribute), true);
		}

		/// <summary>Copies the serialized fields of src into dst, pointing references inside the cloned tree at the clones.</summary>
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			// Values nested more than seven levels deep come back null here; Unity's serializer
			// allows ten levels.
			if (depth > 7) return null;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsValueType && !type.IsSerializable) return value;
			var clone = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
			foreach (var f in SerializedFields(type))
				f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
			return clone;
		}

		static object CreateInstance(Type type)
		{
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>What the serializer gives a new component: empty arrays, lists, strings and serializable classes instead of null.</summary>
		internal static void FillDefaults(object target) { Fill(target, null, 0); }

		/// <summary>After a scene or prefab is built: as FillDefaults, and empty engine-type fields get a blank placeholder.</summary>
		internal static void FillPlaceholders(Component target) { Fill(target, target.gameObject, 0); }

		static void Fill(object target, GameObject owner, int depth)
		{
			if (depth > 5) return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				var value = f.GetValue(target);
				var t = f.FieldType;
				if (typeof(Object).IsAssignableFrom(t))
				{
					// Unity leaves an unassigned reference null; here a placeholder object is made
					// under the owner instead.
					if (owner != null && (value == null || (Object)value == null) && IsStandIn(t))
					{
						var placeholder = Placeholder(t, f.Name, owner);
						if (placeholder != null) f.SetValue(target, placeholder);
					}
					continue;
				}
				if (value != null)
				{
					if (!t.IsPrimitive && !t.IsEnum && !(value is string) && !(value is IList) && !t.IsValueType) Fill(value, owner, depth + 1);
					continue;
				}
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
				else if (!t.IsValueType)
				{
					var created = CreateInstance(t);
					f.SetValue(target, created);
					Fill(created, owner, depth + 1);
				}
			}
		}

		static Object Placeholder(Type t, string fieldName, GameObject owner)
		{
			if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform) || typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
				var go = new GameObject(fieldName);
				go.transform.SetParent(owner.transform, false);
				if (t == typeof(GameObject)) return go;
				if (t == typeof(Transform)) return go.transform;
				var c = go.GetComponent(t) ?? go.AddComponent(t);
				FillPlaceholders(c);
				return c;
			}
			if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
			var asset = (Object)Activator.CreateInstance(t);
			asset.name = fieldName;
			return asset;
		}

		/// <summary>Instantiate of an asset that is not a GameObject (a texture, a clip...).</summary>
		internal static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType());
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
