// Stands in for the iTween add-on: tweens added as components that move, scale, recolour or shake their object in game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	Vector3 from, to, applied;
	Color colorFrom, colorTo;
	float time, delay, elapsed;
	bool isLocal, started, reverse;
	EaseType easeType;
	LoopType loopType;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "moveto", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scaleto", args); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, "scaleby", args); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "colorto", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shakeposition", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); }
	}

	// A running tween of the same kind is replaced, unless it was started with the very same arguments.
	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (!t.enabled || t.kind != kind) continue;
			bool same = t.args.Count == args.Count;
			foreach (DictionaryEntry e in args) same &= t.args.ContainsKey(e.Key) && Equals(t.args[e.Key], e.Value);
			if (same) return;
			t.enabled = false;
			Destroy(t);
		}
		// Keys such as oncomplete are ignored here, while iTween calls the method that such a key
		// names when the tween ends.
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args);
		tween.time = tween.Float("time", 1f);
		tween.delay = tween.Float("delay", 0f);
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.loopType = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
	}

	float Float(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

	Vector3 Vector(Vector3 fallback)
	{
		if (args.ContainsKey("amount")) return (Vector3)args["amount"];
		return new Vector3(Float("x", fallback.x), Float("y", fallback.y), Float("z", fallback.z));
	}

	// Takes the start values when the tween begins to run, after its delay.
	void Begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case "moveto": from = isLocal ? t.localPosition : t.position; to = args.ContainsKey("position") ? (Vector3)args["position"] : Vector(from); break;
			case "moveby": to = Vector(Vector3.zero); break;
			case "scaleto": from = t.localScale; to = args.ContainsKey("scale") ? (Vector3)args["scale"] : Vector(from); break;
			case "scaleby": from = t.localScale; Vector3 s = Vector(Vector3.one); to = new Vector3(from.x * s.x, from.y * s.y, from.z * s.z); break;
			case "colorto": colorFrom = GetColor(); colorTo = (Color)args["color"]; break;
			case "shakeposition": from = isLocal ? t.localPosition : t.position; to = Vector(Vector3.zero); break;
		}
		if (args.ContainsKey("speed")) time = (kind == "moveby" ? to.magnitude : (to - from).magnitude) / Float("speed", 1f);
	}

	void Update()
	{
		if (!started)
		{
			if ((delay -= Time.deltaTime) > 0f) return;
			started = true;
			Begin();
		}
		elapsed += Time.deltaTime;
		if (elapsed >= time)
		{
			if (loopType == LoopType.none) { Apply(1f); enabled = false; Destroy(this); return; }
			elapsed = time > 0f ? elapsed % time : 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
		float p = time > 0f ? elapsed / time : 1f;
		Apply(reverse ? 1f - p : p);
	}

	void Apply(float p)
	{
		float e = p >= 1f ? 1f : Ease(p);
		Transform t = transform;
		Vector3 v = from * (1f - e) + to * e;
		switch (kind)
		{
			case "moveto": if (isLocal) t.localPosition = v; else t.position = v; break;
			case "moveby": t.Translate(to * e - applied); applied = to * e; break;
			case "scaleto": case "scaleby": t.localScale = v; break;
			case "colorto": SetColor(colorFrom * (1f - e) + colorTo * e); break;
			case "shakeposition":
				float d = 1f - p;
				v = from + new Vector3(Shake(to.x * d), Shake(to.y * d), Shake(to.z * d));
				if (isLocal) t.localPosition = v; else t.position = v;
				break;
		}
	}

	static float Shake(float range) { return UnityEngine.Random.Range(-range, range); }

	float Ease(float p)
	{
		switch (easeType)
		{
			case EaseType.spring: return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * p);
			default: return p;
		}
	}

	// Colour lives on the object's widgets, or else on its renderer's material.
	Color GetColor()
	{
		UIWidget w = GetComponent<UIWidget>();
		return w != null ? w.color : renderer != null ? renderer.material.color : Color.white;
	}

	/// <summary>
	/// This sets the colour of NGUI UIWidget components, which iTween's ColorTo leaves alone; the
	/// renderer's material colour is set as in iTween.
	/// </summary>
	void SetColor(Color c)
	{
		foreach (UIWidget w in GetComponents<UIWidget>()) w.color = c;
		if (renderer != null) renderer.material.color = c;
	}
}
