using System.Collections.Generic;
using UnityEngine;

namespace Coma.UI.Component
{
	/// <summary>
	/// A recycling list: it makes only as many items from __UI_ItemRenderer as the panel's clip
	/// region shows (every item when the panel does not clip), lays them in lines of rowCount, and
	/// hands each shown item to onInitializeItem with the data index it stands for. Scrolling
	/// reuses the same items for other indices.
	/// </summary>
	public class SBBUIScrollView : MonoBehaviour
	{
		public delegate void OnInitializeItem(GameObject go, int index);
		public delegate void OnScrollEnd();

		/// <summary>
		/// Where scrollToIndex puts the item: on the first shown line or on the last.
		/// </summary>
		public enum ScrollToIndexTargetItemPosition
		{
			First,
			Last,
		}

		public GameObject __UI_ItemRenderer;
		public int rowCount = 1;
		public int columnWidth = 100;
		public int rowHeight = 100;
		public ScrollToIndexTargetItemPosition scrollToIndexTargetItemPosition;

		public OnInitializeItem onInitializeItem;
		/// <summary>
		/// Called when a scroll reaches the last line.
		/// </summary>
		public OnScrollEnd onScrollEnd;

		private int dataCount;
		private int firstLine;
		private List<GameObject> items = new List<GameObject>();
		private GameObject itemsRenderer;

		private int lineCount
		{
			get { return (dataCount + rowCount - 1) / rowCount; }
		}

		private int visibleLineCount
		{
			get
			{
				UIPanel panel = GetComponent<UIPanel>();
				if (panel == null || panel.clipping == UIDrawCall.Clipping.None)
				{
					return lineCount;
				}
				return Mathf.CeilToInt(panel.baseClipRegion.w / rowHeight);
			}
		}

		public static void setScrollViewProps(UIScrollView scrollView)
		{
			scrollView.ResetPosition();
		}

		public void SetDataCount(int count)
		{
			dataCount = count;
			Refresh();
		}

		/// <summary>
		/// Hands every shown item to onInitializeItem again; without keepPosition the list goes
		/// back to its start.
		/// </summary>
		public void Refresh(bool keepPosition = true)
		{
			firstLine = keepPosition ? Mathf.Clamp(firstLine, 0, Mathf.Max(lineCount - visibleLineCount, 0)) : 0;

			// Items made from another renderer (the list was given a new one) are dropped.
			if (itemsRenderer != __UI_ItemRenderer)
			{
				items.ForEach(item => Destroy(item));
				items.Clear();
				itemsRenderer = __UI_ItemRenderer;
			}
			while (items.Count < Mathf.Min(visibleLineCount, lineCount) * rowCount)
			{
				items.Add(NGUITools.AddChild(gameObject, __UI_ItemRenderer));
			}

			for (int i = 0; i < items.Count; i++)
			{
				int index = firstLine * rowCount + i;
				items[i].SetActive(index < dataCount);
				if (index < dataCount)
				{
					items[i].transform.localPosition = new Vector3(i % rowCount * columnWidth, -(firstLine + i / rowCount) * rowHeight, 0f);
					if (onInitializeItem != null)
					{
						onInitializeItem(items[i], index);
					}
				}
			}
		}

		public void applyProps()
		{
			Refresh();
		}

		public void Reset()
		{
			dataCount = 0;
			Refresh(false);
		}

		public void ResetScrollPosition()
		{
			Refresh(false);
		}

		/// <summary>
		/// Scrolls so the item shows, as far as the list goes; an index past the end shows the end.
		/// </summary>
		public void scrollToIndex(int index)
		{
			int line = Mathf.Clamp(index, 0, Mathf.Max(dataCount - 1, 0)) / rowCount;
			if (scrollToIndexTargetItemPosition == ScrollToIndexTargetItemPosition.Last)
			{
				line -= visibleLineCount - 1;
			}
			firstLine = line;
			Refresh();

			if (lineCount > visibleLineCount && firstLine == lineCount - visibleLineCount && onScrollEnd != null)
			{
				onScrollEnd();
			}
		}

		public void setDragEnabled(bool enabled)
		{
			UIScrollView scrollView = GetComponent<UIScrollView>();
			if (scrollView != null)
			{
				scrollView.enabled = enabled;
			}
		}
	}
}
