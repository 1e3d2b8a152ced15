// Stands in for iTween and iTweenPath: each tween is a component on the moved object that eases its values over the engine's frames, then calls back by name.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutCubic, easeOutElastic, easeInBack, easeOutCirc }

	enum Kind { Move, Scale, RotateAdd, Value }

	Kind kind;
	Hashtable args;
	bool isLocal;
	float time, delay, elapsed;
	EaseType ease;
	bool started;
	Vector3[] points;
	float from, to;
	Quaternion startRotation;
	static GameObject cameraFade;

	/// <summary>Pairs of name and value into a table.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	/// <summary>Moves to "position", or to "x"/"y"/"z" alone, or along the points of "path"; "islocal" in the parent's space.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	/// <summary>Scales to "scale", or to "x"/"y"/"z" alone.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	/// <summary>Turns by "x"/"y"/"z" degrees about its own axes, from the rotation it has when it starts.</summary>
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Kind.RotateAdd, args); }
	/// <summary>Eases a number from "from" to "to", handing each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) Destroy(t);
	}

	/// <summary>The full-screen fade overlay: an object that holds nothing to draw here.</summary>
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null) cameraFade = new GameObject("iTween Camera Fade");
		return cameraFade;
	}

	public static void CameraFadeDestroy()
	{
		if (cameraFade != null) Destroy(cameraFade);
	}

	public static void CameraFadeFrom(float amount, float time) { }
	public static void CameraFadeTo(float amount, float time) { }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		t.time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutCubic;
	}

	Vector3 Current
	{
		get { return kind == Kind.Scale ? transform.localScale : isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (kind == Kind.Scale) transform.localScale = value;
			else if (isLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	/// <summary>Reads the start and end when the delay is over, as the object then stands.</summary>
	void Begin()
	{
		started = true;
		if (kind == Kind.Value)
		{
			from = System.Convert.ToSingle(args["from"]);
			to = System.Convert.ToSingle(args["to"]);
			return;
		}
		Vector3 start = kind == Kind.RotateAdd ? Vector3.zero : Current;
		startRotation = transform.localRotation;
		if (args.Contains("path"))
		{
			points = (Vector3[])args["path"];
			return;
		}
		Vector3 end = args.Contains(kind == Kind.Scale ? "scale" : "position") ? (Vector3)args[kind == Kind.Scale ? "scale" : "position"] : start;
		if (args.Contains("x")) end.x = System.Convert.ToSingle(args["x"]);
		if (args.Contains("y")) end.y = System.Convert.ToSingle(args["y"]);
		if (args.Contains("z")) end.z = System.Convert.ToSingle(args["z"]);
		points = new Vector3[] { start, end };
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started) Begin();
		elapsed += Time.deltaTime;
		float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = Ease(ease, f);
		if (kind == Kind.Value) Call("onupdate", from + (to - from) * e);
		else if (kind == Kind.RotateAdd) transform.localRotation = startRotation * Quaternion.Euler(PointAt(e));
		else Current = PointAt(e);
		if (f < 1f) return;
		Destroy(this);
		Call("oncomplete", null);
	}

	/// <summary>The point at share e of the way along the path's straight pieces.</summary>
	Vector3 PointAt(float e)
	{
		float total = 0f;
		for (int i = 1; i < points.Length; ++i) total += (points[i] - points[i - 1]).magnitude;
		float d = e * total;
		for (int i = 1; i < points.Length; ++i)
		{
			float len = (points[i] - points[i - 1]).magnitude;
			if (d <= len && len > 0f) return points[i - 1] + (points[i] - points[i - 1]) * (d / len);
			d -= len;
		}
		return points[0] + (points[points.Length - 1] - points[0]) * e;
	}

	/// <summary>Sends the method named under the key to the object under key + "target" (else this one).</summary>
	void Call(string key, object value)
	{
		if (!args.Contains(key)) return;
		GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		target.SendMessage((string)args[key], value);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (1f - t) * (1f - t));
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			default: return t;
		}
	}
}

/// <summary>A named path of points, set on an object of the scene.</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>The points of the named path on an active object; null when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath p = System.Array.Find(FindObjectsOfType<iTweenPath>(), x => x.pathName == requestedName);
		return p != null ? p.nodes.ToArray() : null;
	}
}
