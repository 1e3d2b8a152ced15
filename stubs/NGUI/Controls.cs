// Stands in for NGUI's controls (buttons, toggles, sliders, inputs, popup lists, event triggers, grids, tables, scroll views): they keep their values and run their delegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Disabled }

	public GameObject tweenTarget;
	public Color disabledColor = Color.gray;
	Color mDefaultColor;
	bool mInit;

	UIWidget targetWidget { get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>(); } }

	/// <summary>The colour the target widget had before any state changed it.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mInit)
			{
				UIWidget w = targetWidget;
				mDefaultColor = w != null ? w.color : Color.white;
				mInit = true;
			}
			return mDefaultColor;
		}
	}

	public void SetState(State state, bool instant)
	{
		UIWidget w = targetWidget;
		Color c = state == State.Disabled ? disabledColor : defaultColor;
		if (w != null) w.color = c;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A button with a collider is enabled as its collider is; one without, as its component is.</summary>
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && (c == null || c.enabled);
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : UIWidgetContainer
{
	public delegate bool Validate(bool choice);

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public Validate validator;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;
	bool mStarted;

	/// <summary>Before Start the value is only the starting one; from Start on, a change runs onChange.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	/// <summary>The toggle of the group that is on, among those on active objects.</summary>
	public static UIToggle GetActiveToggle(int group) { return System.Array.Find(FindObjectsOfType<UIToggle>(), t => t.group == group && t.value); }

	void Start()
	{
		mStarted = true;
		if (startsActive) Set(true);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in FindObjectsOfType<UIToggle>())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public enum Validation { None, Alphanumeric }

	public string savedAs;
	/// <summary>The text shown while the value is empty.</summary>
	public string defaultText = "";
	public int characterLimit;
	public Validation validation;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (value == mValue) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set { UICamera.selectedObject = value ? gameObject : null; }
	}

	void Start()
	{
		string saved = string.IsNullOrEmpty(savedAs) ? "" : PlayerPrefs.GetString(savedAs);
		if (saved != "") value = saved;
	}

	/// <summary>Types the text at the end of the value as a keyboard would: characters the validation refuses are dropped, and the value stops at characterLimit.</summary>
	public void Insert(string text)
	{
		string v = mValue;
		foreach (char c in text)
		{
			if (characterLimit > 0 && v.Length >= characterLimit) break;
			if (validation == Validation.Alphanumeric && !char.IsLetterOrDigit(c)) continue;
			v += c;
		}
		value = v;
	}

	/// <summary>What the Enter key does: runs onSubmit.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }

	public void SaveValue()
	{
		if (!string.IsNullOrEmpty(savedAs)) PlayerPrefs.SetString(savedAs, mValue);
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == mValue) return;
			mValue = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public void AddItem(string text) { items.Add(text); }
}

public class UIScrollablePopupList : UIPopupList { }

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}

	void OnClick() { Run(onClick); }
	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnSelect(bool selected) { if (selected) Run(onSelect); }
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public System.Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	/// <summary>The children in order (sorted by onCustomSort when set), leaving out inactive ones when hideInactive is set.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>Detaches the child from the grid.</summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		return true;
	}

	/// <summary>Lays the children out in cells, maxPerLine to a line (all on one line when 0).</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 pos = list[i].localPosition;
			if (arrangement == Arrangement.Horizontal) { pos.x = a * cellWidth; pos.y = -b * cellHeight; }
			else { pos.x = b * cellWidth; pos.y = -a * cellHeight; }
			list[i].localPosition = pos;
		}
	}
}

public class UITable : UIWidgetContainer
{
	public Vector2 padding;

	/// <summary>Stacks the active children downwards, each as tall as its widget.</summary>
	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(t.localPosition.x, y - padding.y, t.localPosition.z);
			y -= (w != null ? w.height : 0) + padding.y * 2f;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public bool disableDragIfFits;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	/// <summary>True when the widgets under the view are taller than its panel's clip region.</summary>
	public bool shouldMoveVertically
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel == null) return false;
			float min = float.MaxValue, max = float.MinValue;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Bounds b = w.CalculateBounds();
				float y = transform.InverseTransformPoint(w.transform.position).y + b.center.y;
				min = Mathf.Min(min, y - w.height * 0.5f);
				max = Mathf.Max(max, y + w.height * 0.5f);
			}
			return max - min > panel.baseClipRegion.w;
		}
	}

	/// <summary>Scrolling moves what is drawn: the view keeps no scroll position here.</summary>
	public void ResetPosition() { }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
	public void InvalidateBounds() { }
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	public void Play() { NGUITools.PlaySound(audioClip, volume); }
}
