// Stands in for NGUI's UICamera: the event sender. Touches come from the player's commands through Click; selection and the touch state are kept.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject dragged;
	}

	public delegate void BoolDelegate(GameObject go, bool state);

	static GameObject mSelected;

	public static BoolDelegate onSelect;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static Vector2 lastEventPosition;
	/// <summary>Where the last touch landed.</summary>
	public static Vector3 lastWorldPosition;

	public bool allowMultiTouch = true;
	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>The camera of the first event sender on an active object.</summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera first = FindObjectOfType<UICamera>();
			return first != null ? first.GetComponent<Camera>() : null;
		}
	}

	/// <summary>Changing the selection tells the old object OnSelect(false) and the new one OnSelect(true), through onSelect too.</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null)
			{
				if (onSelect != null) onSelect(old, false);
				old.SendMessage("OnSelect", false);
			}
			if (value != null)
			{
				if (onSelect != null) onSelect(value, true);
				value.SendMessage("OnSelect", true);
			}
		}
	}

	/// <summary>
	/// A tap on the object, as a touch on the screen gives it: OnPress(true), selection, OnPress(false), OnClick
	/// (which runs a UIButton's onClick, a UIToggle's switch and a UIEventTrigger's lists). An inactive object,
	/// or one whose collider is off, takes no touch; then this answers false. The touch lands on the object's position,
	/// or where it is given.
	/// </summary>
	public static bool Click(GameObject go)
	{
		return go != null && Click(go, go.transform.position);
	}

	public static bool Click(GameObject go, Vector3 worldPosition)
	{
		Collider c = go != null ? go.GetComponent<Collider>() : null;
		if (go == null || !go.activeInHierarchy || (c != null && !c.enabled)) return false;
		lastWorldPosition = worldPosition;
		currentCamera = mainCamera;
		currentTouch = new MouseOrTouch { pressed = go };
		go.SendMessage("OnPress", true);
		selectedObject = go;
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
		currentTouch = null;
		return true;
	}
}
