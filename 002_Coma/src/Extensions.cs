/*
 * Extension helpers that let UI code reach NGUI widgets, engine objects, tweens, JSON and
 * collections in one call. Most Transform and Component helpers find a child through
 * FindComponent. It uses the object itself for a null or empty path and Transform.Find otherwise,
 * and logs a miss when showError is set. The Set* helpers then skip the change on a miss. The text
 * and format helpers only forward to ZENMETORTextUtil with the same arguments, and the collection,
 * JSON and reflection helpers keep no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma
{
	/// <summary>
	/// Extension helpers on Unity, NGUI and BCL types. A child path is found with Transform.Find;
	/// when it is missing the helper does nothing and, with showError, logs it.
	/// </summary>
	public static partial class Extensions
	{
		// Transform / GameObject

		public static T FindComponent<T>(this Component c, string childPath = null, bool showError = true) where T : Component
		{
			// A null or destroyed component gives null without any log, even when showError is
			// set, because Unity's == treats a destroyed object as null.
			if (c == null)
			{
				return null;
			}

			// A path such as "Panel/Label" is resolved relative to this transform; a null or empty
			// path means the component's own transform.
			Transform child = string.IsNullOrEmpty(childPath) ? c.transform : c.transform.Find(childPath);
			T target = child != null ? child.GetComponent<T>() : null;
			// The log names the owner, the wanted type and the path, so a missing widget can be
			// traced to its prefab; a null path prints as empty quotes.
			if (target == null && showError)
			{
				Debug.LogError(string.Format("{0}: no {1} at \"{2}\"", c.name, typeof(T).Name, childPath));
			}
			return target;
		}

		public static T FindComponent<T>(this GameObject go, string childPath = null, bool showError = true) where T : Component
		{
			// A null GameObject gives null without a log, the same as a null component.
			return go != null ? go.transform.FindComponent<T>(childPath, showError) : null;
		}

		public static T getUIElement<T>(this Transform t, string childPath = null, bool showError = true) where T : Component
		{
			return t.FindComponent<T>(childPath, showError);
		}

		/// <summary>
		/// The component on the transform itself or on the nearest parent that has one.
		/// </summary>
		public static T findComponentInParents<T>(this Transform t) where T : Component
		{
			// The walk starts at the transform itself and goes up to the root, so a component on
			// the transform hides one on any parent.
			for (; t != null; t = t.parent)
			{
				T c = t.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// The first descendant with the name, depth first.
		/// </summary>
		public static Transform FindChildRecursive(this Transform t, string name, bool showError = false)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				// A child's own name is tested before its subtree, so the first child in order
				// wins over deeper matches in later children. The nested calls pass false so only
				// the outermost call logs.
				Transform found = child.name == name ? child : child.FindChildRecursive(name, false);
				if (found != null)
				{
					return found;
				}
			}

			if (showError)
			{
				Debug.LogError(string.Format("{0}: no child \"{1}\"", t.name, name));
			}
			return null;
		}

		public static void SetActive(this Transform t, bool active)
		{
			t.gameObject.SetActive(active);
		}

		public static void SetChildActive(this Transform t, string childPath, bool active = true, bool showError = true)
		{
			// FindComponent with Transform returns the child's transform itself, so this reuses
			// the same path lookup and error logging.
			Transform child = t.FindComponent<Transform>(childPath, showError);
			if (child != null)
			{
				child.gameObject.SetActive(active);
			}
		}

		public static UILabel SetChildLabelText(this Transform t, string childPath, string text, bool showError = true)
		{
			UILabel label = t.FindComponent<UILabel>(childPath, showError);
			// The label is passed on and returned even when the lookup failed, so a caller that
			// works on the result must check it for null.
			ZENMETORTextUtil.setText(label, text);
			return label;
		}

		public static void SetSpriteName(this Component c, string spriteName)
		{
			c.SetChildSpriteName(null, spriteName);
		}

		public static void SetChildSpriteName(this Component c, string childPath, string spriteName, bool showError = true)
		{
			UISprite sprite = c.FindComponent<UISprite>(childPath, showError);
			if (sprite != null)
			{
				sprite.spriteName = spriteName;
			}
		}

		public static void SetChildAtlasAndSpriteName(this Transform t, string childPath, UIAtlas atlas, string spriteName)
		{
			// No showError argument is taken here, so a missing sprite is always logged.
			UISprite sprite = t.FindComponent<UISprite>(childPath);
			if (sprite != null)
			{
				sprite.atlas = atlas;
				sprite.spriteName = spriteName;
			}
		}

		public static void SetButtonEnabled(this Transform t, bool enabled)
		{
			t.SetChildButtonEnabled(null, enabled);
		}

		public static void SetChildButtonEnabled(this Transform t, string childPath, bool enabled)
		{
			UIButton button = t.FindComponent<UIButton>(childPath);
			if (button != null)
			{
				button.isEnabled = enabled;
			}
		}

		public static void SetButtonOnClickHandler(this Transform t, EventDelegate.Callback callback)
		{
			t.SetChildButtonOnClickHandler(null, callback);
		}

		/// <summary>
		/// The callback replaces whatever the button's onClick held.
		/// </summary>
		public static void SetChildButtonOnClickHandler(this Transform t, string childPath, EventDelegate.Callback callback)
		{
			UIButton button = t.FindComponent<UIButton>(childPath);
			if (button != null)
			{
				EventDelegate.Set(button.onClick, callback);
			}
		}

		/// <summary>
		/// Destroys every child; they are detached at once, so the transform counts none left.
		/// </summary>
		public static void RemoveAllChild(this Transform t)
		{
			// The loop runs from the last index down because each detach removes the child from
			// the list at once; counting upward would skip every other child. Detaching is needed
			// because Destroy only takes effect at the end of the frame, and until then the child
			// would still be counted and found.
			for (int i = t.childCount - 1; i >= 0; i--)
			{
				Transform child = t.GetChild(i);
				child.parent = null;
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		public static void ChangeLayer(this GameObject go, int layer)
		{
			go.layer = layer;
			// The recursion reaches every descendant, not only the direct children, so the whole
			// hierarchy ends on the one layer.
			for (int i = 0; i < go.transform.childCount; i++)
			{
				go.transform.GetChild(i).gameObject.ChangeLayer(layer);
			}
		}

		public static GameObject GetRoot(this GameObject go)
		{
			// transform.root is the topmost ancestor, or the object itself when it has no parent.
			return go.transform.root.gameObject;
		}

		// Tweens (the object's own and its children's)

		/// <summary>
		/// Plays the tweens again from their start.
		/// </summary>
		public static void ReplayTweeners(this Component c)
		{
			// The true argument includes tweens on inactive children, so their state is reset as
			// well.
			foreach (UITweener tweener in c.GetComponentsInChildren<UITweener>(true))
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}

		public static void DelayTweeners(this Component c, float delay)
		{
			// Only the delay field changes; no tween is started or reset here.
			foreach (UITweener tweener in c.GetComponentsInChildren<UITweener>(true))
			{
				tweener.delay = delay;
			}
		}

		/// <summary>
		/// Puts the tweens at their end at once.
		/// </summary>
		public static void FinishTweeners(this Component c)
		{
			foreach (UITweener tweener in c.GetComponentsInChildren<UITweener>(true))
			{
				// The factor is set and the end state sampled with the finished flag, so the
				// widgets show their final values. The tween is then disabled so it does not move
				// them further.
				tweener.tweenFactor = 1f;
				tweener.Sample(1f, true);
				tweener.enabled = false;
			}
		}

		// Other engine types

		public static void SetEnableAudioListener(this Camera camera, bool enable)
		{
			// A null camera, or one without an AudioListener, is left as it is.
			AudioListener listener = camera != null ? camera.GetComponent<AudioListener>() : null;
			if (listener != null)
			{
				listener.enabled = enable;
			}
		}

		public static bool IsCurrentClipName(this Animator animator, string name)
		{
			// Only layer 0 is checked, against the state that is current, even while a transition
			// is running.
			return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
		}

		/// <summary>
		/// "RRGGBB" or "RRGGBBAA" hex, with or without a leading '#'.
		/// </summary>
		public static Color ToColor(this string hex)
		{
			hex = hex.TrimStart('#');
			float[] c = { 1f, 1f, 1f, 1f };
			// Channels that a short string lacks stay at 1. For example, "#FF8000" gives FF as 1,
			// 80 as 128/255 (about 0.502) and 00 as 0. Alpha stays 1 because a fourth pair would
			// need 8 characters, and an odd trailing digit is ignored.
			for (int i = 0; i < 4 && i * 2 + 2 <= hex.Length; i++)
			{
				// A pair that is not hex makes int.Parse throw a FormatException.
				c[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
			}
			return new Color(c[0], c[1], c[2], c[3]);
		}

		// Text (see ZENMETORTextUtil)

		public static void localize(this UILabel label, string key = null, params object[] args)
		{
			// A null key is passed on as it is; what it means is decided by ZENMETORTextUtil.
			ZENMETORTextUtil.localize(label, key, args);
		}

		public static void localize(this Transform t, string childPath, string key, params object[] args)
		{
			ZENMETORTextUtil.localize(t, childPath, key, args);
		}

		public static void localize(this Transform t, string childPath, Func<string> func)
		{
			// This overload forwards to localizeFunc, so it acts the same as localizeFunc(t,
			// childPath, func).
			ZENMETORTextUtil.localizeFunc(t, childPath, func);
		}

		public static void localizeFunc(this UILabel label, Func<string> func)
		{
			ZENMETORTextUtil.localizeFunc(label, func);
		}

		public static void localizeFunc(this Transform t, string childPath, Func<string> func)
		{
			ZENMETORTextUtil.localizeFunc(t, childPath, func);
		}

		public static void localizeButton(this UIButton button, string key = null, params object[] args)
		{
			ZENMETORTextUtil.localizeButton(button, key, args);
		}

		public static void localizeDefaultText(this UIInput input, string key, params object[] args)
		{
			ZENMETORTextUtil.localizeDefaultText(input, key, args);
		}

		public static void setText(this UILabel label, string text)
		{
			ZENMETORTextUtil.setText(label, text);
		}

		public static void setText(this Transform t, string childPath, string text)
		{
			ZENMETORTextUtil.setText(t, childPath, text);
		}

		public static void setDateFormat(this UILabel label, DateTime time)
		{
			ZENMETORTextUtil.setDateFormat(label, time);
		}

		public static void setDateTimeFormat(this UILabel label, DateTime time)
		{
			ZENMETORTextUtil.setDateTimeFormat(label, time);
		}

		public static void setTimeFormat(this UILabel label, TimeSpan time)
		{
			ZENMETORTextUtil.setTimeFormat(label, time);
		}

		public static string currencyFormat(this int value)
		{
			return ZENMETORTextUtil.currencyFormat(value);
		}

		public static string currencyFormat(this long value)
		{
			return ZENMETORTextUtil.currencyFormat(value);
		}

		// BCL

		public static bool IsNullOrEmpty(this string text)
		{
			return string.IsNullOrEmpty(text);
		}

		public static int GetIndex<T>(this T[] array, T value)
		{
			return Array.IndexOf(array, value);
		}

		public static T Find<T>(this T[] array, Predicate<T> match)
		{
			// When no element matches, Array.Find returns default(T), which for value types is
			// zero rather than null.
			return Array.Find(array, match);
		}

		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			// The whole sequence is run at once. A List must not be changed by the action during
			// the loop, or its enumerator throws.
			foreach (T item in source)
			{
				action(item);
			}
		}

		/// <summary>
		/// The first value that matches, or null.
		/// </summary>
		public static V Find<K, V>(this Dictionary<K, V> dictionary, Predicate<V> match)
		{
			// Values are scanned in the dictionary's enumeration order, so with several matches
			// the result is not chosen by key. For value types a miss yields the zero value.
			foreach (V value in dictionary.Values)
			{
				if (match(value))
				{
					return value;
				}
			}
			return default(V);
		}

		public static List<V> FindAll<K, V>(this Dictionary<K, V> dictionary, Predicate<V> match)
		{
			// The values are copied first, so the returned list is new and later dictionary
			// changes do not reach it.
			return new List<V>(dictionary.Values).FindAll(match);
		}

		/// <summary>
		/// A shallow copy: a new list holding the same elements.
		/// </summary>
		public static List<T> Clone<T>(this List<T> list)
		{
			return new List<T>(list);
		}

		public static T GetFirst<T>(this IList<T> list)
		{
			// On an empty list the default of T is returned, which for value types looks the same
			// as a stored zero.
			return list.Count > 0 ? list[0] : default(T);
		}

		public static T GetLast<T>(this IList<T> list)
		{
			return list.Count > 0 ? list[list.Count - 1] : default(T);
		}

		/// <summary>
		/// Adds the item unless it is null.
		/// </summary>
		public static void AddSafety<T>(this List<T> list, T item)
		{
			// For non-nullable value types the test is always true, so every item is added.
			if (item != null)
			{
				list.Add(item);
			}
		}

		/// <summary>
		/// Adds the item unless the list holds it already; tells whether it was added.
		/// </summary>
		public static bool AddUniquely<T>(this List<T> list, T item)
		{
			// Contains uses the element type's default equality and scans the whole list, so each
			// call grows with the list's length.
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}

		public static void Swap<T>(this List<T> list, int index1, int index2)
		{
			// Equal indices leave the list unchanged. An index out of range throws before any
			// element moves, because each read happens before the write.
			T item = list[index1];
			list[index1] = list[index2];
			list[index2] = item;
		}

		public static void SafeInvoke<T>(this Action<T> action, T arg)
		{
			// A null delegate, meaning nothing is subscribed, is skipped without error.
			if (action != null)
			{
				action(arg);
			}
		}

		/// <summary>
		/// The value under the key as T; default when the key is missing or null.
		/// </summary>
		public static T Get<T>(this JToken token, string key)
		{
			object value = token[key];
			// token[key] gives a C# null for a missing key and a JValue of type Null for an
			// explicit JSON null; both map to default(T).
			if (value == null || ((JToken)value).Type == JTokenType.Null)
			{
				return default(T);
			}
			// When T is a JToken type, the token comes back as it is. Otherwise Json.NET converts
			// it, which throws if the value cannot become T.
			return value is T ? (T)value : ((JToken)value).ToObject<T>();
		}

		public static T[] ToArray<T>(this JArray array)
		{
			return array.ToObject<T[]>();
		}

		/// <summary>
		/// The methods with exactly this return type and these parameter types.
		/// </summary>
		public static List<MethodInfo> GetMethodsBySig(this Type type, BindingFlags flags, Type returnType, params Type[] parameterTypes)
		{
			return new List<MethodInfo>(type.GetMethods(flags)).FindAll(m =>
			{
				ParameterInfo[] parameters = m.GetParameters();
				// Types must match exactly, so a parameter of type object does not match a request
				// for string. The length test comes first, so parameterTypes[p.Position] stays in
				// range.
				return m.ReturnType == returnType && parameters.Length == parameterTypes.Length
					&& Array.TrueForAll(parameters, p => p.ParameterType == parameterTypes[p.Position]);
			});
		}
	}
}
