// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenColor): they move their value over time and run onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

[StandIn]
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[SerializeField] float mFactor;
	float mDirection = 1f;
	float mStartTime = -1f;

	protected abstract void Apply(float factor);

	void Update()
	{
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (mStartTime < 0f) mStartTime = now + delay;
		if (now < mStartTime) return;
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		bool finished = false;
		if (style == Style.Loop) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		else finished = style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f);
		mFactor = Mathf.Clamp01(mFactor);
		Apply(mFactor);
		if (!finished) return;
		enabled = false;
		var was = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = was;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Adds or reuses the tween on go and plays it once, from the start.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.style = Style.Once;
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.mStartTime = -1f;
		// A zero duration still waits for the next Update to jump to the end value. NGUI's Begin
		// instead applies the end value at once and leaves the tween disabled.
		tween.Play(true);
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public bool worldSpace;

	Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void Apply(float factor) { value = Vector3.LerpUnclamped(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		var tween = Begin<TweenPosition>(go, duration);
		tween.worldSpace = worldSpace;
		tween.from = tween.value;
		tween.to = pos;
		return tween;
	}
}

/// <summary>Tweens the colour of the widget on its object (or the first one below it).</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	UIWidget widget { get { return GetComponentInChildren<UIWidget>(true); } }

	protected override void Apply(float factor)
	{
		var w = widget;
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var tween = Begin<TweenColor>(go, duration);
		var w = tween.widget;
		tween.from = w != null ? w.color : color;
		tween.to = color;
		return tween;
	}
}
