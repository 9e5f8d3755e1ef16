// Stand-in for NGUI's EventDelegate: a script's method (target and name, kept and remapped by Instantiate) or a C# callback, called with no arguments.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot;
	Callback mCallback;

	/// <summary>A callback on a script also keeps its target and method name, so a clone calls its own copy.</summary>
	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		mMethodName = call == null ? null : call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	bool targetGone { get { return !ReferenceEquals(mTarget, null) && mTarget == null; } }

	public bool isValid { get { return !targetGone && (mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName))); } }

	void Call()
	{
		if (targetGone) return;
		if (mCallback != null) mCallback();
		else if (mTarget != null && !string.IsNullOrEmpty(mMethodName)) Messages.Call(mTarget, mMethodName, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray())
		{
			if (del == null) continue;
			if (del.oneShot) list.Remove(del);
			del.Call();
		}
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list != null) list.Add(new EventDelegate(callback));
	}
}
