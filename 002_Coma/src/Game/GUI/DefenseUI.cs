/*
 * Shows defense-mode progress from DefenseUI events. The first event picks a layout: wave only
 * when towerHP is negative, and tower plus wave otherwise. Later events just refresh the cached
 * labels, so wave 3 of 10 shows 3/10 and towerHP 75 shows 75%.
 */
using UnityEngine;
using Coma.Utility;

namespace Coma.Game.GUI
{
	[AddComponentMenu("Coma/Game/GUI/DefenseUI")]
	public class DefenseUI : MonoBehaviour
	{
		private GameObject towerUI;
		private GameObject waveUI;

		private UILabel waveLabel;
		private UILabel towerLabel;

		private void Awake()
		{
			this.towerUI = this.transform.Find("tower").gameObject;
			this.waveUI = this.transform.Find("wave").gameObject;

			this.towerUI.SetActive(false);
			this.waveUI.SetActive(false);

			EventManager.Add<Event.DefenseUI>(OnDefenseUI);
		}

		private void OnDestroy()
		{
			EventManager.Remove(this);
		}

		private void OnDefenseUI(Event.DefenseUI data)
		{
			// Once either layout is visible, it is never switched, even if towerHP changes sign.
			if(!(this.towerUI.activeSelf ||
				this.waveUI.activeSelf))
			{
				if(data.towerHP < 0)
				{
					this.waveUI.SetActive(true);
					this.waveLabel = this.waveUI.FindComponent<UILabel>("wave");
				}
				else
				{
					this.towerUI.SetActive(true);
					this.waveLabel = this.towerUI.FindComponent<UILabel>("wave");
					this.towerLabel = this.towerUI.FindComponent<UILabel>("tower");
				}
			}

			if(this.towerLabel != null && data.towerHP >= 0)
			{
				this.towerLabel.text = string.Format(
					"{0}%", data.towerHP);
			}

			if(this.waveLabel != null)
			{
				this.waveLabel.text = string.Format(
					"{0}/{1}", data.wave, data.maxWave);
			}
		}
	}
}
