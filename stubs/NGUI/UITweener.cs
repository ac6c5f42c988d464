// Stands in for NGUI 2.x tweens (UITweener, TweenScale, TweenColor, TweenAlpha, TweenPosition, TweenRotation) running in game time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }
	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float mFactor, mDirection = 1f;

	public float tweenFactor { get { return mFactor; } }

	void Update()
	{
		mFactor += (duration > 0f ? 1f / duration : 1000f) * mDirection * Time.deltaTime;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDirection = -mDirection; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			if (duration == 0f || (mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f)) enabled = false;
		}
		else Sample(mFactor);
	}

	protected void Sample(float factor)
	{
		float v = Mathf.Clamp01(factor);
		if (v > 0f && v < 1f)
			switch (method)
			{
				case Method.EaseIn: v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v)); break;
				case Method.EaseOut: v = Mathf.Sin(0.5f * Mathf.PI * v); break;
				case Method.EaseInOut: v = v - Mathf.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI); break;
				case Method.BounceIn: v = Bounce(v); break;
				case Method.BounceOut: v = 1f - Bounce(1f - v); break;
			}
		OnUpdate(v);
	}

	static float Bounce(float v)
	{
		if (v < 0.363636f) return 7.5685f * v * v;
		if (v < 0.727272f) { v -= 0.545454f; return 7.5625f * v * v + 0.75f; }
		if (v < 0.909090f) { v -= 0.818181f; return 7.5625f * v * v + 0.9375f; }
		v -= 0.9545454f;
		return 7.5625f * v * v + 0.984375f;
	}

	protected abstract void OnUpdate(float factor);

	// The widget on this object, or else every widget under it.
	protected UIWidget[] widgets { get { UIWidget w = GetComponent<UIWidget>(); return w != null ? new[] { w } : GetComponentsInChildren<UIWidget>(); } }

	public void Play(bool forward) { mDirection = forward ? 1f : -1f; enabled = true; }

	public void Reset() { mFactor = mDirection < 0f ? 1f : 0f; }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localEulerAngles = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	/// <summary>
	/// A UIPanel on the object is not faded here, while NGUI's TweenAlpha fades such a panel first
	/// and otherwise a single widget.
	/// </summary>
	protected override void OnUpdate(float f) { foreach (UIWidget w in widgets) w.alpha = from * (1f - f) + to * f; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	public Color color { get { UIWidget[] w = widgets; return w.Length > 0 ? w[0].color : Color.black; } }
	/// <summary>
	/// Every widget under the object is tinted when it has none of its own, while NGUI's TweenColor
	/// takes only the first widget it finds.
	/// </summary>
	protected override void OnUpdate(float f) { foreach (UIWidget w in widgets) w.color = from * (1f - f) + to * f; }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f); comp.enabled = false; }
		return comp;
	}
}
