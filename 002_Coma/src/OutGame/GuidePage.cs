/*
 * Shows the children of pages one at a time as a step-through guide. Awake collects and hides
 * every child, and OnNextButton hides the current page and shows the next. Stepping past the last
 * page sends TutorialGuideFinished and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

using Coma.OutGame.Event;

namespace Coma.OutGame
{
	public class GuidePage : MonoBehaviour
	{
		public Transform pages;

		private List<Transform> childs = new List<Transform>();
		private int index = -1;

		void Awake()
		{
			if (pages != null)
			{
				for (int i = 0; i < pages.childCount; i++)
				{
					childs.Add(pages.GetChild(i));
					pages.GetChild(i).gameObject.SetActive(false);
				}
			}

			// Starting at -1 lets the first OnNextButton show child 0. With no pages assigned the
			// list is empty, so that first call closes the guide at once.
			index = -1;
			OnNextButton();
		}

		private void Close()
		{
			EventManager.Send<TutorialGuideFinished>(new TutorialGuideFinished());
			Destroy(gameObject);
		}

		public void OnNextButton()
		{
			if (childs == null)
			{
				Close();
				return;
			}

			// 이전 값 날림.
			if (0 <= index && index < childs.Count)
			{
				childs[index].gameObject.SetActive(false);
			}

			index++;
			if (0 <= index && index < childs.Count)
			{
				childs[index].gameObject.SetActive(true);
			}
			else
			{
				Close();
			}
		}
	}
	
}
