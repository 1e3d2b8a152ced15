/*
 * Creates the floating health bars for characters and runs a pool of damage-number labels for
 * them. Awake publishes the single instance, Start works out each text style's lifetime and
 * subscribes to health-bar refresh events, and OnDestroy undoes both. A bar calls CreateDamageText
 * to reuse or build a label, then DamageText.Initialize picks one of five styles.
 * DamageText.Update animates the label from that style's curves until its lifetime runs out, and
 * the bar then hands it back through ReleaseDamageText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Coma.Utility;
using Coma.Game.Event;

namespace Coma.Game.GUI
{
	public class HUDPanel : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; DamageText.Initialize reads its styles through
		/// this, so damage text can only be initialized while a panel exists.
		/// </summary>
		private static HUDPanel _instance;
		
		public UIFont damageTextFont;
		public Vector2 damageTextSpace;
		public DamageTextSetting damageTextNormalSend;
		public DamageTextSetting damageTextNormalRecv;
		public DamageTextSetting damageTextCriticalSend;
		public DamageTextSetting damageTextCriticalRecv;
		public DamageTextSetting damageTextHeal;
		public CriticalImage critical;
		/// <summary>
		/// Starts at 0, so the first critical image appears as soon as Time.time is past the
		/// interval.
		/// </summary>
		private float lastCriticalTime;
		private Transform labelPoolRoot;
		/// <summary>
		/// Hidden labels waiting for reuse, used as a stack: the most recently released one is
		/// handed out first.
		/// </summary>
		private List<DamageText> damageTextPool = new List<DamageText>();

		public static HUDPanel Instance
		{
			get { return _instance; }
		}
		
		[Serializable]
		public class DamageTextSetting
		{
			/// <summary>
			/// Largest last-keyframe time of the four curves; a text is dropped once more than this
			/// many seconds have passed since Initialize.
			/// </summary>
			public float totalTime { get; private set; }

			public bool enableOffsetXRandom = false;
			public int fontSize = 20;
			public Color fontColor = Color.white;
			public AnimationCurve offsetXCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 0));
			public AnimationCurve offsetYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 100));
			/// <summary>
			/// With these defaults the text stays fully opaque for one second and fades out by
			/// three seconds, while the scale curve pops it from 0 to full size in a quarter
			/// second.
			/// </summary>
			public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(3, 0));
			public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1));
			
			/// <summary>
			/// An empty curve returns 0, so it never lengthens the lifetime.
			/// </summary>
			private static float GetEndTime(AnimationCurve curve)
			{
				Keyframe[] keys = curve.keys;
				if (keys.Length > 0)
				{
					return keys[keys.Length - 1].time;
				}
				return 0;
			}

			/// <summary>
			/// Only ever raises totalTime, so shortening curves and calling this again keeps the
			/// older, longer value; the defaults end at 3, 3, 3 and 0.25, giving 3.
			/// </summary>
			public void CalculateTotalTime()
			{
				totalTime = Mathf.Max(totalTime, GetEndTime(offsetXCurve));
				totalTime = Mathf.Max(totalTime, GetEndTime(offsetYCurve));
				totalTime = Mathf.Max(totalTime, GetEndTime(alphaCurve));
				totalTime = Mathf.Max(totalTime, GetEndTime(scaleCurve));
			}
		}

		public class DamageText
		{
			public DamageTextSetting setting;
			
			public UILabel label;
			public float time;
			
			private Power.Flags _flags;
			private float _value;
			private float offsetXRandomFactor = 1f;

			/// <summary>
			/// The label must already be assigned, because setting Value writes its text;
			/// Evaluate(0) puts it in its starting pose right away.
			/// </summary>
			public void Initialize(bool send, Power.Type type, Power.Flags flags, float value)
			{
				_flags = flags;
				Value = value;
				
				// Heal is checked first, so a critical heal still uses the heal style.
				if (type == Power.Type.Heal)
				{
					setting = Instance.damageTextHeal;
				}
				else if (flags.Has(Power.Flags.Critical))
				{
					if (send)
					{
						setting = Instance.damageTextCriticalSend;
					}
					else
					{
						setting = Instance.damageTextCriticalRecv;
					}
				}
				else
				{
					if (send)
					{
						setting = Instance.damageTextNormalSend;
					}
					else
					{
						setting = Instance.damageTextNormalRecv;
					}
				}
				
				time = Time.time;
				// A factor in [-1, 1] scales the X curve so texts scatter to either side; with
				// randomness off the curve is used as is.
				offsetXRandomFactor = setting.enableOffsetXRandom ? UnityEngine.Random.Range(-1f, 1f) : 1f;
				
				label.fontSize = setting.fontSize;
				label.color = setting.fontColor;
				Evaluate(0);
			}

			public float Value
			{
				get { return _value; }
				// Every write rebuilds the label text, so adding to Value, as merged hits do,
				// updates the number shown.
				set
				{
					_value = value;
					UpdateLabelText();
				}
			}

			private void UpdateLabelText()
			{
				if (_flags.Has(Power.Flags.Critical))
				{
					// Each character is shifted so '0' becomes 'a', '1' becomes 'b' and so on; 125
					// shows as "bcf", and a '.' is shifted the same way, so "12.5" becomes "bc_f".
					char[] chars = _value.ToString().ToCharArray();
					for (int i = 0; i < chars.Length; i++)
					{
						chars[i] = (char) (chars[i] - '0' + 'a');
					}
					label.text = new string(chars);
				}
				else
				{
					label.text = _value.ToString();
				}

				if (_flags.Has(Power.Flags.Tick))
				{
					// The 'T' prefix is added after the shift, so it is never remapped.
					label.text = 'T' + label.text;
				}
			}

			private void Evaluate(float time)
			{
				float offsetX = setting.offsetXCurve.Evaluate(time);
				float offsetY = setting.offsetYCurve.Evaluate(time);
				float scale = setting.scaleCurve.Evaluate(time);
				float alpha = setting.alphaCurve.Evaluate(time);

				label.cachedTransform.localPosition = new Vector3(offsetX * offsetXRandomFactor, offsetY, 0);
				label.cachedTransform.localScale = new Vector3(scale, scale, scale);
				label.alpha = alpha;
			}

			/// <summary>
			/// Returns false once elapsed time passes totalTime without posing the label again; the
			/// caller must then release it.
			/// </summary>
			public bool Update()
			{
				float t = Time.time - time;
				if (t > setting.totalTime)
				{
					return false;
				}
				
				Evaluate(t);
				
				return true;
			}
		}
		
		[Serializable]
		public class CriticalImage
		{
			public GameObject prefab;
			public AnimationCurve alpha;
			public AnimationCurve scale;
			public Vector3 randomOffset;
			public float interval;
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			EventManager.Remove<UpdateHealthBar>(OnUpdateHealthBar);
			_instance = null;
		}

		// Use this for initialization
		void Start()
		{
			// Released labels are parented here while hidden.
			labelPoolRoot = transform.FindChild("LabelPoolRoot");

			// Lifetimes are computed once, so curve edits made after Start do not change how long
			// texts live.
			damageTextNormalSend.CalculateTotalTime();
			damageTextNormalRecv.CalculateTotalTime();
			damageTextCriticalSend.CalculateTotalTime();
			damageTextCriticalRecv.CalculateTotalTime();
			damageTextHeal.CalculateTotalTime();

			EventManager.Add<UpdateHealthBar>(OnUpdateHealthBar);
		}

		/// <summary>
		/// Shows the panel if it is hidden and returns null if the prefab does not load. Bars are
		/// added as direct children, which OnUpdateHealthBar relies on when it searches for them.
		/// </summary>
		public MiniHealthBar CreateHealthBar(string path, Character target, Vector3 offset)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			GameObject healthBarPrefab = ResourceManager.LoadPrefab(path);
			if (healthBarPrefab == null)
			{
				return null;
			}
			
			GameObject healthBarGameObject = NGUITools.AddChild(gameObject, healthBarPrefab);
			MiniHealthBar healthBar = healthBarGameObject.GetComponent<MiniHealthBar>();
			healthBar.owner = target;
			healthBar.offset = offset;
			healthBar.target = target.transform;

			healthBar.UpdateSprite();
			return healthBar;
		}

		public DamageText CreateDamageText(GameObject parent)
		{
			DamageText text = null;
			// A reused label gets a depth above the parent's widgets and is moved and shown again.
			// A new label is created at the maximum depth, and font and spacing are set only this
			// once.
			if (damageTextPool.Count > 0)
			{
				text = damageTextPool[damageTextPool.Count - 1];
				damageTextPool.RemoveAt(damageTextPool.Count - 1);
				
				text.label.depth = NGUITools.CalculateNextDepth(parent);
				text.label.transform.SetParent(parent.transform);
				NGUITools.SetActive(text.label.gameObject, true);
			}
			else
			{
				text = new DamageText();
				text.label = NGUITools.AddWidget<UILabel>(parent, int.MaxValue);
				
				text.label.bitmapFont = damageTextFont;
				text.label.overflowMethod = UILabel.Overflow.ResizeFreely;
				text.label.supportEncoding = false;
				text.label.spacingX = (int) damageTextSpace.x;
				text.label.spacingY = (int) damageTextSpace.y;
			}
			return text;
		}

		/// <summary>
		/// Callers must also drop the text from their own lists; a text released twice would sit in
		/// the pool twice.
		/// </summary>
		public void ReleaseDamageText(DamageText text)
		{
			damageTextPool.Add(text);
			
			text.label.transform.SetParent(labelPoolRoot);
			NGUITools.SetActive(text.label.gameObject, false);
		}

		/// <summary>
		/// Looks only at direct children and refreshes just the first bar whose owner is the
		/// sender.
		/// </summary>
		private void OnUpdateHealthBar(UpdateHealthBar data)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				MiniHealthBar bar = transform.GetChild(i).GetComponent<MiniHealthBar>();
				if (bar != null && bar.owner == data.sender)
				{
					bar.UpdateSprite();
					break;
				}
			}
		}

		/// <summary>
		/// Throttled, so no new image appears until more than interval seconds have passed since
		/// the last one.
		/// </summary>
		public void CreateCriticalText()
		{
			if (Time.time - lastCriticalTime > critical.interval)
			{
				lastCriticalTime = Time.time;
				GameObject criticalGameObject = NGUITools.AddChild(gameObject, critical.prefab);
				CriticalPanel criticalPanel = criticalGameObject.GetComponent<CriticalPanel>();
				criticalPanel.Show(critical);
			}
		}
	}
}
