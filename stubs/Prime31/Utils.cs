// Stand-in for Prime31's Utils: logs an object (its fields, as JSON), and fires an event that may have no listener.
using System;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		public static void logObject(object obj)
		{
			Debug.Log(obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), json));
		}
	}

	public static class ActionExtensions
	{
		public static void fire(this Action handler)
		{
			if (handler != null) handler();
		}
	}
}
