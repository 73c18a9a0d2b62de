// Replacement of NGUI's UITweener and its TweenPosition, TweenScale, TweenAlpha and TweenColor: a factor that runs
// from 0 to 1 over the duration, frame by frame, and sets the value between from and to.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tweener whose onFinished is running.</summary>
	public static UITweener current;

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	/// <summary>Runs on real time, so a paused game (Time.timeScale 0) still tweens.</summary>
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mLastTime;
	float mFactor;
	float mDirection = 1f;

	float Now { get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; } }

	void OnEnable() { mLastTime = Now; }

	void Update()
	{
		float now = Now;
		float delta = ignoreTimeScale ? now - mLastTime : Time.deltaTime;
		mLastTime = now;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
			delta = 0f;
		}
		if (now < mStartTime) return;

		mFactor = duration > 0f ? mFactor + mDirection * delta / duration : (mDirection > 0f ? 1f : 0f);
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
		else Sample(mFactor, false);
	}

	/// <summary>Runs the tween from where it is, towards to (forward) or towards from.</summary>
	public void Play(bool forward = true)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	/// <summary>Back to the start of the direction it plays in, waiting for the delay again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds a T on go and starts it over, forward, once, for duration seconds.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>For the subclasses' Begin: a zero duration jumps to the end at once.</summary>
	protected void EndIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	/// <summary>The alpha of the first UIRect on the object or under it.</summary>
	public float alpha
	{
		get { return Target != null ? Target.alpha : 1f; }
		set { if (Target != null) Target.alpha = value; }
	}

	UIRect Target
	{
		get
		{
			if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			return mRect;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = from * (1f - factor) + to * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	UIWidget mWidget;

	/// <summary>The color of the first UIWidget on the object or under it.</summary>
	public Color color
	{
		get { return Widget != null ? Widget.color : Color.white; }
		set { if (Widget != null) Widget.color = value; }
	}

	UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			return mWidget;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.EndIfInstant();
		return comp;
	}
}
