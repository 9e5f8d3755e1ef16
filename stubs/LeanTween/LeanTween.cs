// Stand-in for LeanTween: moves objects to a position over game time with an ease, stepped at the start of each frame.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack }

public class LTDescr
{
	internal GameObject target;
	internal Vector3 from, to;
	internal float time, delay, elapsed;
	internal bool started;
	internal LeanTweenType ease;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Engine.frameStarted += Step;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		var tween = new LTDescr { target = gameObject, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(t => t.target == gameObject);
	}

	/// <summary>A tween starts from where its object is when its delay is over.</summary>
	static void Step()
	{
		foreach (var t in tweens.ToArray())
		{
			if (t.target == null)
			{
				tweens.Remove(t);
				continue;
			}
			t.elapsed += Time.deltaTime;
			if (t.elapsed < t.delay) continue;
			if (!t.started)
			{
				t.started = true;
				t.from = t.target.transform.position;
			}
			float p = t.time > 0f ? Mathf.Clamp01((t.elapsed - t.delay) / t.time) : 1f;
			t.target.transform.position = Vector3.LerpUnclamped(t.from, t.to, Ease(t.ease, p));
			if (p >= 1f) tweens.Remove(t);
		}
	}

	static float Ease(LeanTweenType type, float p)
	{
		if (type != LeanTweenType.easeOutBack) return p;
		const float s = 1.70158f;
		p -= 1f;
		return p * p * ((s + 1f) * p + s) + 1f;
	}
}
