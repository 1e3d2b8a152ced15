using UnityEngine;

namespace Coma.UI.Component
{
	/// <summary>
	/// A row of tab toggles, one child per tab, named after the tab ("language", "etc", ...).
	/// </summary>
	public class TabGroup : MonoBehaviour
	{
		/// <summary>
		/// Shows or hides the tab of that name.
		/// </summary>
		public void SetActive(string tabName, bool active)
		{
			Transform tab = transform.Find(tabName);
			if (tab != null)
				tab.gameObject.SetActive(active);
		}

		/// <summary>
		/// Turns on the index-th shown tab, counting only tabs that are active.
		/// </summary>
		public void SelectToggle(int index)
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform tab = transform.GetChild(i);
				UIToggle toggle = tab.GetComponent<UIToggle>();
				if (toggle == null || !tab.gameObject.activeSelf)
					continue;
				if (index-- == 0)
				{
					toggle.value = true;
					return;
				}
			}
		}
	}
}
