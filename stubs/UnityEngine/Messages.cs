// Stand-in for Unity's script messaging: finds a behaviour's method by name (any access) and calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			lock (cache)
			{
				if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
				MethodInfo[] found;
				if (byName.TryGetValue(name, out found)) return found;
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
					if (list.Count > 0) break;
				}
				return byName[name] = list.ToArray();
			}
		}

		internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Length > 0; }

		static MethodInfo Pick(MethodInfo[] methods, object[] args)
		{
			int n = args == null ? 0 : args.Length;
			foreach (var m in methods) if (m.GetParameters().Length == n) return m;
			foreach (var m in methods) if (m.GetParameters().Length == 0) return m;
			foreach (var m in methods)
			{
				var ps = m.GetParameters();
				if (ps.Length > n && ps[n].IsOptional) return m;
			}
			return null;
		}

		/// <summary>Calls the message with no or one argument; a returned IEnumerator runs as a coroutine. True if a method was found.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			return CallArgs(mb, name, arg == null ? null : new[] { arg });
		}

		internal static bool CallArgs(MonoBehaviour mb, string name, object[] args)
		{
			var methods = Find(mb.GetType(), name);
			if (methods.Length == 0) return false;
			var m = Pick(methods, args);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(mb, Arguments(m, args));
				if (result is IEnumerator routine && mb.gameObject != null && mb.gameObject.activeInHierarchy)
					mb.StartCoroutine(routine);
			}
			catch (Exception e) { Engine.LogException(e); }
			return true;
		}

		static object[] Arguments(MethodInfo m, object[] args)
		{
			var ps = m.GetParameters();
			var values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (args != null && i < args.Length) values[i] = args[i];
				else if (ps[i].IsOptional) values[i] = ps[i].DefaultValue;
				else if (ps[i].ParameterType.IsValueType) values[i] = Activator.CreateInstance(ps[i].ParameterType);
			}
			return values;
		}

		/// <summary>Calls a method by name and returns what it returns (StartCoroutine(string) uses it).</summary>
		internal static object Invoke(MonoBehaviour mb, string name, object arg, bool logMissing)
		{
			var methods = Find(mb.GetType(), name);
			var m = Pick(methods, arg == null ? null : new[] { arg });
			if (m == null)
			{
				if (logMissing) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return m.Invoke(mb, Arguments(m, arg == null ? null : new[] { arg }));
		}
	}
}
