// Stands in for NGUI's helpers NGUITools, NGUIText and RealTime.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;
	static AudioSource mSource;

	/// <summary>Plays the clip once on a shared sound source, at volume times soundVolume.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume = 1f)
	{
		if (clip == null || volume * soundVolume <= 0f) return null;
		if (mSource == null) mSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		mSource.PlayOneShot(clip, volume * soundVolume);
		return mSource;
	}

	/// <summary>A new empty child at the parent's origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	/// <summary>A copy of the prefab as a child at the parent's origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)Object.Instantiate(prefab));
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		T w = AddChild<T>(go);
		w.depth = depth;
		return w;
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>One more than the highest widget depth under the object.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	public static void Destroy(Object obj) { Object.Destroy(obj); }
}

public static class NGUIText
{
	/// <summary>Escapes the '[' that starts colour and style codes, so the text shows as typed.</summary>
	public static string EscapeSymbols(string text) { return text.Replace("[", "[[]"); }
}

public class RealTime : MonoBehaviour
{
	/// <summary>Frame time that time scale does not change: the engine stand-in's frame length.</summary>
	public static float deltaTime { get { return Host.FrameSeconds; } }
}
