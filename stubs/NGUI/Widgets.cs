// Stands in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture), panels, roots, atlases and fonts: they keep their state; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint { relative = 1f };
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint { relative = 1f };

	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
	/// <summary>The camera that draws the UI.</summary>
	public Camera anchorCamera { get { return UICamera.mainCamera; } }

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

	/// <summary>Anchors all four sides to the target's sides.</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.relative = bottomAnchor.relative = 0f;
		rightAnchor.relative = topAnchor.relative = 1f;
		leftAnchor.absolute = rightAnchor.absolute = bottomAnchor.absolute = topAnchor.absolute = 0;
	}

	/// <summary>Layout follows rendering, which this stand-in does not do: anchors keep their values only.</summary>
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public bool autoResizeBoxCollider;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// <summary>The widget's box in its own space, placed by its pivot.</summary>
	public Bounds CalculateBounds()
	{
		int p = (int)pivot;
		Vector3 center = new Vector3((1 - p % 3) * width * 0.5f, (p / 3 - 1) * height * 0.5f, 0f);
		return new Bounds { center = center, extents = new Vector3(width * 0.5f, height * 0.5f, 0f) };
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.size = new Vector3(width, height, 0f);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	string mText = "";
	public int fontSize = 16;
	public bool multiLine = true;
	public int spacingX;
	public int spacingY;
	public int maxLineCount;
	public Overflow overflowMethod;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public Color effectColor = Color.black;
	public bool supportEncoding = true;
	public UIFont bitmapFont;
	public Font trueTypeFont;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>Measured as if every character were fontSize square, lines apart by spacingY.</summary>
	public Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * (fontSize + spacingX), lines.Length * fontSize + (lines.Length - 1) * spacingY);
		}
	}

	/// <summary>The link ([url=...]) printed at the point, or null: the text printed from the label's position rightwards and down, measured as printedSize is.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		int line = Mathf.FloorToInt(-p.y / (fontSize + spacingY)), column = Mathf.FloorToInt(p.x / (fontSize + spacingX));
		int atLine = 0, atColumn = 0;
		foreach (var (c, url) in Printed())
		{
			if (c == '\n') { atLine++; atColumn = 0; continue; }
			if (atLine == line && atColumn == column) return url;
			atColumn++;
		}
		return null;
	}

	/// <summary>Not NGUI: the middle of the first printed character of the text, where a touch on it lands; null where the label doesn't show it.</summary>
	public Vector3? PositionOf(string shown)
	{
		string printed = new string(Printed().Select(p => p.c).ToArray());
		int at = shown.Length > 0 ? printed.IndexOf(shown, System.StringComparison.Ordinal) : -1;
		if (at < 0) return null;
		string before = printed.Substring(0, at);
		int line = before.Count(c => c == '\n'), column = at - before.LastIndexOf('\n') - 1;
		return transform.TransformPoint(new Vector3(column * (fontSize + spacingX) + fontSize / 2f, -(line * (fontSize + spacingY) + fontSize / 2f), 0f));
	}

	// The printed characters and the link each is in: the text's colour codes ([RRGGBB], [RRGGBBAA], [-]) and links
	// ([url=...], [/url]) are not printed, and "[[]" prints '['.
	List<(char c, string url)> Printed()
	{
		var printed = new List<(char, string)>();
		string url = null;
		for (int i = 0; i < mText.Length; i++)
		{
			int close = supportEncoding && mText[i] == '[' ? mText.IndexOf(']', i + 1) : -1;
			string tag = close > i ? mText.Substring(i + 1, close - i - 1) : "";
			if (tag == "[")
				printed.Add(('[', url));
			else if (tag == "-" || tag == "/url" || tag.StartsWith("url=") || ((tag.Length == 6 || tag.Length == 8) && tag.All(System.Uri.IsHexDigit)))
				url = tag.StartsWith("url=") ? tag.Substring(4) : tag == "/url" ? null : url;
			else
			{
				printed.Add((mText[i], url));
				continue;
			}
			i = close;
		}
		return printed;
	}
}

public class UIBasicSprite : UIWidget
{
	float mFill = 1f;
	public Vector4 border;

	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>Sizes the widget to its sprite in the atlas.</summary>
	public void MakePixelPerfect()
	{
		UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp == null) return;
		width = sp.width;
		height = sp.height;
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UISpriteData
{
	public string name;
	public int x, y, width, height;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Texture texture;

	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }

	/// <summary>Tells widgets to redraw: nothing is drawn here.</summary>
	public void MarkAsChanged() { }
}

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping;
	/// <summary>Centre x, y and size z, w of the clipped area in the panel's space.</summary>
	public Vector4 baseClipRegion;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Bottom-left, top-left, top-right and bottom-right corners of the clip region in world space.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = baseClipRegion.x - baseClipRegion.z * 0.5f, x1 = x0 + baseClipRegion.z;
			float y0 = baseClipRegion.y - baseClipRegion.w * 0.5f, y1 = y0 + baseClipRegion.w;
			return new Vector3[] {
				transform.TransformPoint(new Vector3(x0, y0)), transform.TransformPoint(new Vector3(x0, y1)),
				transform.TransformPoint(new Vector3(x1, y1)), transform.TransformPoint(new Vector3(x1, y0)) };
		}
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>The roots on active objects.</summary>
	public static List<UIRoot> list { get { return new List<UIRoot>(FindObjectsOfType<UIRoot>()); } }
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}

	public void Clear()
	{
		mParagraphs.Clear();
		if (textLabel != null) textLabel.text = "";
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public bool isPlaying { get; private set; }

	public void Play() { isPlaying = true; }
}
