/*
 * Animates a level and experience bar. A Set method stores the start and end level and exp, primes
 * the label and slider, and caches each level's needExp in expTable. Play then runs ProcessLevelup
 * after a delay. It adds exp each frame so the whole gain takes about levelupDuration seconds,
 * rolls over levels and shows the level-up effect. A Set call must come before Play, because
 * ProcessLevelup reads expTable[startLevel].
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame;
using Coma.OutGame.SelectChapter;
using Coma.Utility;

namespace Coma.Game.GUI {

	public class ResultLevelExp : MonoBehaviour {

		[Serializable]
		public struct Attributes {
			public float levelupDuration;
		}
		public GameObject	levelup;
		public UILabel		level;
		public UISprite		icon;
		public UILabel		progressLabel;
		public Attributes	attributes;

		private UISlider	slider;
		private UILabel		total;
		private int			startLevel;
		private int			endLevel;
		private int			startExp;
		private int			endExp;
		/// <summary>
		/// Keys run from startLevel to endLevel inclusive. Each Set clears it first, so repeated
		/// calls do not add duplicate keys.
		/// </summary>
		private Dictionary<int,int>	expTable = new Dictionary<int, int>();

		private Type		type;
		private System.Action		callback;

		void Awake() {
			if (levelup != null) {
				levelup.SetActive(false);
			}
			slider = GetComponent<UISlider>();
			total  = transform.FindComponent<UILabel>("Total");
		}

		/// <summary>
		/// Without an AccountLevelup component it toggles the object and replays its tweeners. With
		/// one, it hands the work to Show or Close.
		/// </summary>
		public void ShowLevelupEffect(bool show, int level = 0) {
			if (levelup == null) {
				return;
			}

			AccountLevelup alup = levelup.GetComponent<AccountLevelup>();
			if (alup == null) {
				levelup.SetActive(show);
				levelup.transform.ReplayTweeners();
			} else {
				if (show) {
					alup.Show(level);
				} else {
					alup.Close();
				}
			}
		}

		public void SetAccountLevelExp(int startLevel, int endLevel, int startExp, int endExp) {
			ShowLevelupEffect(false);

			this.startLevel = startLevel;
			this.endLevel   = endLevel;
			this.startExp   = startExp;
			this.endExp     = endExp;
			total  = transform.FindComponent<UILabel>("Total");
			slider = GetComponent<UISlider>();
			level.text = this.startLevel.ToString();
			if (total != null) {
				total.text = "+0";
			}
			// The bar starts at the share of the start level already earned, for example 80 of 100
			// gives 0.8.
			slider.value = (float)this.startExp / LevelPlayer.Get(this.startLevel).needExp;
			expTable.Clear();
			for (int i = startLevel; i <= endLevel; i++) {
				expTable.Add(i, LevelPlayer.Get(i).needExp);
			}
		}

		public void SetMasterLevelExp(int sid, int startLevel, int endLevel, int startExp, int endExp) {
			ShowLevelupEffect(false);

			this.startLevel = startLevel;
			this.endLevel   = endLevel;
			this.startExp   = startExp;
			this.endExp     = endExp;
			total  = transform.FindComponent<UILabel>("Total");
			slider = GetComponent<UISlider>();
			level.text = this.startLevel.ToString();
			if (total != null) {
				total.text = "+0";
			}
			slider.value = (float)this.startExp / LevelMaster.Get(this.startLevel).needExp;
			if (icon != null) {
				icon.spriteName = Path.GetFileName(Data.Master.Get(sid).icon);
			}
			expTable.Clear();
			for (int i = startLevel; i <= endLevel; i++) {
				expTable.Add(i, LevelMaster.Get(i).needExp);
			}
		}

		public void Play(float delay = 0.0f, System.Action callback = null)
		{
			this.callback = callback;
			StartCoroutine("ProcessLevelup", delay);
		}

		IEnumerator ProcessLevelup(float delay) {

			yield return new WaitForSeconds(delay);

			// Example: start at level 3 with 80 of 100 exp, level 4 needs 200, end at level 5 with
			// 30 exp. The total is 20 + 200 + 30 = 250.
			int	totalExp  = 0;
			int accumExp  = 0;
			int needExp   = 0;
			if (startLevel == endLevel) {
				totalExp = endExp - startExp;
			} else {
				for (int i = startLevel; i <= endLevel; i++) {
					needExp = expTable[i];
					if (i == startLevel) {
						totalExp += needExp - startExp;
					} else
					if (i == endLevel) {
						totalExp += endExp;
					} else {
						totalExp += needExp;
					}
				}
			}

			// With 250 exp and a levelupDuration of 2, deltaExp is 125.
			int deltaExp = Mathf.CeilToInt(totalExp / attributes.levelupDuration);	// /秒

			// 終了レベルになったら終了できるように毎フレーム増やす値が必要
			int exp      = startExp;
			int level    = startLevel;
			needExp      = expTable[startLevel];
			while (accumExp < totalExp) {
				// At 125 per second and 60 fps, each frame adds 2. Never adding less than 1 keeps
				// tiny gains finishing.
				int amount = (int)(deltaExp * Time.deltaTime);
				if (amount == 0) { amount = 1;}

				exp += amount;
				// The overflow carries into the next level, but at most one level-up happens per
				// frame.
				if (exp >= needExp) {
					exp -= needExp;
					++level;
					if (level > endLevel) { break; }

					this.level.text = level.ToString();
					// テーブルが無くなったら終了
					if (expTable.ContainsKey(level)) {
						needExp = expTable[level];
					} else {
						// Leaves without the final label and slider update and without calling the
						// callback.
						yield break;
					}

					ShowLevelupEffect(true, level);
				}
				slider.value = (float)exp / needExp;

				if (progressLabel != null) {
					progressLabel.text = string.Format("{0} / {1}", exp, needExp);
				}

				accumExp += amount;
				if (total != null) {
					total.text = string.Format("+{0}", accumExp.ToString());
				}
				yield return new WaitForEndOfFrame();
			}

			// Snaps to the exact final values, because the per-frame amounts can overshoot
			// totalExp.
			this.level.text = endLevel.ToString();
			if (total != null) {
				total.text = string.Format("+{0}", totalExp.ToString());
			}
			slider.value = (float)endExp / needExp;

			if (progressLabel != null) {
				progressLabel.text = string.Format("{0} / {1}", endExp, needExp);
			}

			if (callback != null) {
				callback();
			}

			yield return 0;
		}
	}
}
