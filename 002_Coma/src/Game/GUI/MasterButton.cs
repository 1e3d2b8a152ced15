/*
 * Drives one team-bar button for a master: portrait, health fill, dead mark and a respawn
 * countdown. Assigning master shows or hides the button and reapplies the toggle state, and
 * turning the toggle on sends ChangeMaster. StartCountdown runs a per-frame coroutine that counts
 * down and, while this button is selected, mirrors the count onto the optional centerCountdown.
 * The coroutine hides everything once the count drops below zero.
 */
using System.Collections;
using System.IO;
using Coma.Game.Event;
using UnityEngine;
using Coma.Utility;

namespace Coma.Game.GUI
{
	public class MasterButton : MonoBehaviour
	{
		[System.NonSerialized]
		public UIToggle toggle;

		private int _index;
		private Master _master;
		
		private UISprite healthGauge;
		private UISprite portrait;
		private UISprite deadSprite;
		private UILabel countdown;
		private float countdownTotalTime;
		private Coroutine countdownCoroutine;
		/// <summary>
		/// Negative infinity means no countdown has run; OnToggle shows centerCountdown only while
		/// this value is zero or above.
		/// </summary>
		private float countdownCurrentTime = float.NegativeInfinity;
		
		[System.NonSerialized]public Transform centerCountdown;

		void Awake ()
		{
			toggle = transform.GetComponent<UIToggle>();
			healthGauge = transform.FindComponent<UISprite>("HealthGauge",true);
			portrait = transform.FindComponent<UISprite>("Portrait",true);
			deadSprite = transform.FindComponent<UISprite>("Dead",true);
			countdown = transform.FindComponent<UILabel>("Countdown",true);

			// Needs the toggle found above, because StopCountdown reads toggle.value.
			SetDead(false);
			StopCountdown();
		}

		void OnDestroy()
		{
			EventManager.Remove(this);
		}

		public int index
		{
			get { return _index; }
			set { _index = value; }
		}

		public Master master
		{
			get
			{
				return _master;
			}
			set
			{
				_master = value;

				// A null master hides the button, and OnToggle still runs.
				gameObject.SetActive(_master != null);
				OnToggle();

				if (_master != null)
				{
					// Only the file-name part of the icon path is used, so "a/b/name" selects
					// sprite "name".
					portrait.spriteName = Path.GetFileName(_master.iconName);
				}
			}
		}

		public string GetPortraitSpriteName()
		{
			return portrait.spriteName;
		}

		public void SetHP(float ratio)
		{
			healthGauge.fillAmount = ratio;
		}

		public void OnToggle()
		{
			if (toggle == null || healthGauge == null)
			{
				return;
			}
			
			if (toggle.value)
			{
				healthGauge.spriteName = "Ingame_TeamInfo_Health_Me";
				// Sent on every toggle-on, including when the master setter calls this.
				EventManager.Send(new ChangeMaster(master), false);
			}
			else
			{
				healthGauge.spriteName = "Ingame_TeamInfo_Health_Team";
			}

			if (0 <= countdownCurrentTime && centerCountdown != null)
			{
				centerCountdown.SetActive(toggle.value);
			}
		}

		public void SetDead(bool dead)
		{
			deadSprite.gameObject.SetActive(dead);
			// Disabling the collider stops a dead master's button from taking clicks.
			collider.enabled = !dead;
		}

		public void StartCountdown(float time)
		{
			// Restarting cancels any running countdown first, so only one coroutine ticks.
			StopCountdown();
			
			countdown.gameObject.SetActive(true);
			if (toggle.value && centerCountdown != null)
			{
				centerCountdown.SetActive(true);
			}
			
			countdownTotalTime = time;
			countdownCurrentTime = time;
			countdownCoroutine = StartCoroutine(Countdown());
		}

		public void StopCountdown()
		{
			if (countdownCoroutine != null)
			{
				StopCoroutine(countdownCoroutine);
				countdownCoroutine = null;
			}
			countdown.gameObject.SetActive(false);
			if (toggle.value && centerCountdown != null)
			{
				centerCountdown.SetActive(false);
			}
		}

		private IEnumerator Countdown()
		{
			// Runs until the time drops below zero, while the center fill falls from 1 toward 0,
			// for example 1.5 / 3 gives 0.5.
			while (0 <= countdownCurrentTime)
			{
				countdownCurrentTime -= Time.deltaTime;
				countdown.text = countdownCurrentTime.ToString("0");
				if (toggle.value && centerCountdown != null)
				{
					centerCountdown.GetComponent<UISprite>().fillAmount = countdownCurrentTime / countdownTotalTime;
					centerCountdown.GetComponentInChildren<UILabel>().text = countdownCurrentTime.ToString("0");
				}
				yield return null;
			}
			StopCountdown();
		}
	}
}
