/*
 * Turns a JSON array of notice-board entries into a scrolling list of notice items. SetData groups
 * entries by key in ascending key order and keeps every language variant of a notice under the
 * same key. Show builds one item per key, but only when data is present, and picks one variant by
 * language. Table layout and the scroll reset wait for the next LateUpdate through the reposition
 * flag.
 */
using Coma.Network;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	public class Notice : PopupBase
	{
		[Serializable]
		public struct Attributes
		{
			public UITable table;
			public UIScrollView scrollView;
			public GameObject noticePrefab;
		}

		public Notice.Attributes attributes;

		/// <summary>
		/// Keyed by notice key, each list holds that notice's variants. It is null when the last
		/// SetData had no entries, which makes Show do nothing and GetNoticeCount return 0.
		/// </summary>
		private SortedDictionary<long, List<DC_NOTICE_BOARD>> noticeDict;

		private bool reposition;

		public void SetData(JToken data)
		{
			JArray jArray = data as JArray;
			if (jArray == null || jArray.Count == 0)
			{
				this.noticeDict = null;
			}
			else
			{
				this.noticeDict = new SortedDictionary<long, List<DC_NOTICE_BOARD>>();
				for (int i = 0; i < jArray.Count; i++)
				{
					DC_NOTICE_BOARD dC_NOTICE_BOARD = jArray[i].ToObject<DC_NOTICE_BOARD>();
					// Entries that share a key go into one list, so three entries with key 5 in
					// different languages become one notice with three variants.
					if (!this.noticeDict.ContainsKey(dC_NOTICE_BOARD.key))
					{
						this.noticeDict.Add(dC_NOTICE_BOARD.key, new List<DC_NOTICE_BOARD>());
					}
					List<DC_NOTICE_BOARD> list = this.noticeDict[dC_NOTICE_BOARD.key];
					list.Add(dC_NOTICE_BOARD);
				}
			}
		}

		public int GetNoticeCount()
		{
			int result;
			if (this.noticeDict != null)
			{
				result = this.noticeDict.Count;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public override void Show(PopupBase.Callback callback = null)
		{
			if (this.noticeDict != null)
			{
				this.RefreshItems();
				base.Show(callback);
			}
		}

		private void RefreshItems()
		{
			this.attributes.table.transform.RemoveAllChild();
			// Layout is not run here. LateUpdate picks up this flag and repositions the table once
			// the new children exist.
			this.reposition = true;
			if (this.noticeDict == null)
			{
				return;
			}
			foreach (KeyValuePair<long, List<DC_NOTICE_BOARD>> current in this.noticeDict)
			{
				GameObject gameObject = NGUITools.AddChild(this.attributes.table.gameObject, this.attributes.noticePrefab);
				NoticeItem component = gameObject.GetComponent<NoticeItem>();
				if (component != null)
				{
					DC_NOTICE_BOARD dC_NOTICE_BOARD = this.FindCurrentLangNotice(current.Value);
					component.Set(dC_NOTICE_BOARD.title, dC_NOTICE_BOARD.contents);
				}
			}
		}

		private DC_NOTICE_BOARD FindCurrentLangNotice(List<DC_NOTICE_BOARD> noticeList)
		{
			// Falls back from the current language to "en" and then to the first entry. The list
			// is never empty, because SetData creates a list only when it adds an entry to it.
			DC_NOTICE_BOARD dC_NOTICE_BOARD = noticeList.Find((DC_NOTICE_BOARD x) => x.countryCode == Localization.language);
			if (dC_NOTICE_BOARD == null)
			{
				dC_NOTICE_BOARD = noticeList.Find((DC_NOTICE_BOARD x) => x.countryCode == "en");
			}
			if (dC_NOTICE_BOARD == null)
			{
				dC_NOTICE_BOARD = noticeList.GetFirst<DC_NOTICE_BOARD>();
			}
			return dC_NOTICE_BOARD;
		}

		private void LateUpdate()
		{
			if (this.reposition)
			{
				this.reposition = false;
				this.attributes.table.Reposition();
				this.attributes.scrollView.ResetPosition();
			}
		}
	}
}
