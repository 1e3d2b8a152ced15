using CommonDataClass;
using Coma.Data;
using Coma.OutGame;
using UnityEngine;

namespace Coma.Utility
{
	/// <summary>
	/// A master's model shown outside battle (lobby, master screens, popups): which slot and master
	/// it shows, the name label that floats over it, and whether it is the selected one.
	/// </summary>
	public class LobbyMaster : MonoBehaviour
	{
		public Animator animator;
		/// <summary>
		/// Where the name label sits over the model.
		/// </summary>
		public Vector3 offset;

		public int index { get; private set; }
		public int SID { get; private set; }
		public int skin { get; private set; }

		private MasterLabel label;

		public void SetMaster(int index, int sid, int skin, MasterLabel label = null)
		{
			this.index = index;
			this.SID = sid;
			this.skin = skin;
			this.label = label;
		}

		/// <summary>
		/// The selected master plays its selected pose and hides its label.
		/// </summary>
		public void Select()
		{
			ShowLabel(false);
			if (animator != null)
			{
				animator.SetBool("select", true);
			}
		}

		public void UnSelect()
		{
			if (animator != null)
			{
				animator.SetBool("select", false);
			}
		}

		public void ShowLabel(bool visible)
		{
			if (label != null)
			{
				label.gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// Shows the master's current level, grade, name and transcendence on the label.
		/// </summary>
		public void UpdateLabel()
		{
			DC_CHAR master = DataManager.Instance.FindMaster(SID);
			if (label != null && master != null)
			{
				label.SetMaster(transform, offset, master.lv, master.star_grade, master.GetMaster().name, master.tc_lv);
			}
		}

		/// <summary>
		/// A disabled SimpleShadow makes no shadow.
		/// </summary>
		public void SetShadowVisible(bool visible)
		{
			SimpleShadow shadow = GetComponent<SimpleShadow>();
			if (shadow != null)
			{
				shadow.enabled = visible;
			}
		}
	}
}
