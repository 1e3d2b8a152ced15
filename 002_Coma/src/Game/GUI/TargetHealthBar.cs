/*
 * Shows a target's health split into layers of maxHP divided by multiplier, with a foreground fill
 * for the current layer, a background tinted with the layer below, and an "xN" label. A trailing
 * reduce bar drains toward the current fill in Update. Events set the target, update HP and toggle
 * visibility; Start hides the object unless SetTarget already ran.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game.Event;
using Coma.Utility;

namespace Coma.Game.GUI {
	public class TargetHealthBar : MonoBehaviour {
		public Color[] colorArray;

		float maxHP;
		float hp;
		int multiplier;
		float hpRatio;

		float hpReduceRatio;
		float hpReduceAlpha;

		UITexture portrait;
		Transform healthBar;
		UILabel nameLabel;

		UILabel multiplierLabel;
		UISprite healthBase;
		UISprite healthReduce;
		UISprite healthBG;

		public float reduceSpeed = 0.2f;

		bool initialized = false;

		void Awake () {
			portrait = transform.FindComponent<UITexture> ("Texture", true);
			healthBar = transform.FindChild ("HealthBar");
			nameLabel = healthBar.FindChild ("Name").GetComponent<UILabel> ();
			multiplierLabel = healthBar.FindChild ("Multiplier").GetComponent<UILabel> ();
			healthBase = healthBar.FindChild ("Health").GetComponent<UISprite> ();
			healthReduce = healthBar.FindChild ("HealthDiff").GetComponent<UISprite> ();
			healthBG = healthBar.FindChild ("HealthBG").GetComponent<UISprite> ();

			hpReduceAlpha = healthReduce.color.a;
			healthReduce.alpha = 0;

			EventManager.Add<SetTargetHealthBar> (SetTarget);
			EventManager.Add<UpdateTargetHealth> (SetHP);
			EventManager.Add<SetTargetHealthBarVisible> (Visible);

			initialized = false;
		}

		void Start () {
			if (!initialized) {
				gameObject.SetActive (false);
			}

			if (Field.instance.isHardCoreStage) {
				// On hardcore stages only the bar part is hidden; the portrait stays.
				healthBar.SetActive (false);
			}
		}

		void OnDestroy () {
			EventManager.Remove (this);
		}

		void Update () {
			if (hpReduceRatio > hpRatio) {
				// The trail drains reduceSpeed of a full bar per second, e.g. 0.2 takes five
				// seconds to empty, and never goes below the current fill.
				hpReduceRatio = Mathf.Max (hpRatio, hpReduceRatio - Time.deltaTime * reduceSpeed);
				healthReduce.fillAmount = hpReduceRatio;
			}
		}

		void SetTarget (SetTargetHealthBar data) {
			initialized = true;
			gameObject.SetActive (true);

			maxHP = data.hp;
			hp = data.hp;
			multiplier = data.multiplier;

			nameLabel.localize (data.name);
			portrait.transform.SetNGUITexture (data.iconName);

			// The trail starts full for a new target.
			hpReduceRatio = 1;

			SetHP (new UpdateTargetHealth (data.hp));
		}

		void Visible (SetTargetHealthBarVisible data) {
			gameObject.SetActive (data.visible);
		}

		void SetHP (UpdateTargetHealth data) {
			float hp = data.hp;
			this.hp = hp;

			// Example: maxHP 300 and multiplier 3 give 100 per layer; hp 250 gives ratio 2.5,
			// level 3 and fill 0.5, while hp 200 gives level 2 with a full fill rather than an
			// empty one.
			float hpPerUnit = maxHP / multiplier;
			float ratio = this.hp / hpPerUnit;
			int level = Mathf.CeilToInt (ratio);
			float remain = ((Mathf.Floor (ratio) == ratio) ? 1f : ratio - Mathf.Floor (ratio));

			// At zero or below, the fill is forced empty; only the local hp is reset.
			if (hp <= 0) {
				hp = 0;
				remain = 0;
			}

			multiplierLabel.text = string.Format ("x{0}", level);

			int nowHPColorIndex = level % colorArray.Length;
			// Colors cycle through colorArray, e.g. length 3 and level 3 give index 0 now and
			// index 2 for the background layer.
			int previousHPColorIndex = (nowHPColorIndex - 1 + colorArray.Length) % colorArray.Length;

			healthBase.color = colorArray [nowHPColorIndex];
			healthReduce.color = new Color (colorArray [nowHPColorIndex].r, colorArray [nowHPColorIndex].g, colorArray [nowHPColorIndex].b, hpReduceAlpha);

			if (level <= 1) {
				healthBG.enabled = false;
			}
			else {
				healthBG.enabled = true;
				healthBG.color = colorArray [previousHPColorIndex];
			}

			hpRatio = remain;

			// When the fill rises, as on entering a new layer or healing, the trail resets to
			// full.
			if (hpReduceRatio < hpRatio) {
				hpReduceRatio = 1;
			}

			healthBase.fillAmount = remain;
		}
	}
}
