/*
 * One scratchable slot. Each child of the cover container gets a HitDetector; a drag-out hides
 * that cover and raises removedCount, and the slot counts as completed once 60% of the covers are
 * gone. Reset restores all covers and shows 0, and doComplete hides all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Coma.OutGame.Event
{
	using Action = System.Action;
	public class PopUpLotterySlot : MonoBehaviour
	{
	    [Tooltip("텍스트")]                          public UILabel               __UI_Label;
	    [Tooltip("가리개를 담고 있는 객체")]           public GameObject               __UI_CoverContainer;

		private int hitDetectorCount;
		private int removedCount;

		protected void Start()
		{
			// The cover count is taken only here, and Reset and doComplete loop over it, so before
			// Start has run they touch no covers.
			hitDetectorCount = __UI_CoverContainer.transform.childCount;
			for(int i = 0; i < hitDetectorCount; i++)
			{
				Transform tf = __UI_CoverContainer.transform.GetChild(i);
				tf.gameObject.AddComponent(typeof(HitDetector));
				tf.gameObject.GetComponent<HitDetector>().callback = OnItemRemove;
			}
		}

		public bool IsCompleted()
		{
			// With 10 covers the threshold is 6.0, so six removals complete the slot; with no
			// covers the slot counts as complete at once.
			return removedCount >= (hitDetectorCount * 0.6f);
		}

		public void doComplete()
		{
			for(int i = 0; i < hitDetectorCount; i++)
			{
				Transform tf = __UI_CoverContainer.transform.GetChild(i);
				tf.gameObject.SetActive(false);
			}
			removedCount = hitDetectorCount;
		}

		public void Reset()
		{
			for(int i = 0; i < hitDetectorCount; i++)
			{
				Transform tf = __UI_CoverContainer.transform.GetChild(i);
				tf.gameObject.SetActive(true);
			}

			removedCount = 0;

			SetValue(0);
		}

		private void OnItemRemove()
		{
			removedCount++;
		}

		public void SetValue(int value)
		{
			__UI_Label.text = Coma.Utility.ZENMETORTextUtil.currencyFormat(value);
		}
	}

	public class HitDetector : MonoBehaviour
	{
		public Action callback;
		public void OnDragOut()
		{
			removeItem();
		}

		private void removeItem()
		{
			this.gameObject.SetActive(false);
			// callback must be set before a drag-out, as the slot's Start does when it adds this
			// component.
			callback();
		}
	}
}
