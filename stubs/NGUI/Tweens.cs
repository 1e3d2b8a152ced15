// Stands in for NGUI's tweens (UITweener, TweenPosition/Scale/Alpha/Rotation) and TypewriterEffect: they run over the engine's frames and then run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public AnimationCurve animationCurve;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mDirection = 1f;
	float mDelayLeft;
	bool mStarted;

	/// <summary>Waits out the delay, then moves the factor by the frame's share of the duration; at the end it stops and runs onFinished.</summary>
	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			return;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		bool done = mFactor >= 1f || mFactor <= 0f;
		Sample(Mathf.Clamp01(mFactor), done);
		if (!done) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	/// <summary>Puts the tweened value at the factor's point of the curve.</summary>
	public void Sample(float factor, bool isFinished) { OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor); }

	protected abstract void OnUpdate(float factor);

	public void PlayForward() { Play(1f); }
	public void PlayReverse() { Play(-1f); }

	void Play(float direction)
	{
		mDirection = direction;
		mFactor = Mathf.Clamp01(mFactor);
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	/// <summary>The object's tween of type T (added if missing), restarted forward over the duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>A tween of one of the object's values, from one value to another.</summary>
public abstract class UITweener<T, V> : UITweener where T : UITweener<T, V>
{
	public V from, to;

	protected abstract V value { get; set; }

	/// <summary>The object's tween of this type, restarted from the value the object has now to the given one.</summary>
	public static T Begin(GameObject go, float duration, V to)
	{
		T comp = Begin<T>(go, duration);
		comp.from = comp.value;
		comp.to = to;
		return comp;
	}
}

public class TweenPosition : UITweener<TweenPosition, Vector3>
{
	protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float f) { value = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener<TweenScale, Vector3>
{
	public TweenScale() { from = to = Vector3.one; }

	protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f) { value = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener<TweenRotation, Quaternion>
{
	protected override Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
	protected override void OnUpdate(float f) { value = Quaternion.Lerp(from, to, f); }
}

/// <summary>Fades the widget or panel on its object, or the first one under it.</summary>
public class TweenAlpha : UITweener<TweenAlpha, float>
{
	public TweenAlpha() { from = to = 1f; }

	UIRect rect
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			return r != null ? r : GetComponentInChildren<UIRect>();
		}
	}

	protected override float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set { if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
}

/// <summary>Shows its label's text a few characters at a time, then runs onFinished.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	string mFullText;
	float mShown;
	bool mActive;
	bool mReset = true;

	public bool isActive { get { return mActive; } }

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	/// <summary>Starts again from the first character of the label's current text.</summary>
	public void ResetToBeginning()
	{
		mReset = true;
		mActive = true;
	}

	UILabel label { get { return GetComponent<UILabel>(); } }

	void Capture()
	{
		mReset = false;
		mFullText = label != null ? label.text : "";
		mShown = 0f;
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset) Capture();
		mShown += charsPerSecond * Time.deltaTime;
		if (mShown < mFullText.Length)
		{
			if (label != null) label.text = mFullText.Substring(0, (int)mShown);
			return;
		}
		Finish();
	}

	/// <summary>Shows the whole text at once and runs onFinished.</summary>
	public void Finish()
	{
		if (!mActive) return;
		if (mReset) Capture();
		mActive = false;
		if (label != null) label.text = mFullText;
		EventDelegate.Execute(onFinished);
	}
}
