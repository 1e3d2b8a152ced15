/*
 * Sets the level-up event list's row count to the number of level-up entries, on Start and on
 * every event-list change, and passes each row its index.
 */
using UnityEngine;

using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;

namespace Coma.OutGame.Event
{
	public class ContentLevelUp : ZENMETORContainerBase
	{
		[Tooltip("스크롤 목록")]
		public SBBUIScrollView __UI_ScrollView;

		void Start()
		{
			this.__UI_ScrollView.onInitializeItem = this.onInitializeItem;

			EventManager.Add<Event_EventListChanged>(OnEventListChanged);

			update();
		}

		void update()
		{
			this.__UI_ScrollView.SetDataCount(EventGlobals.allEventData.levelUpEvent.eventCount);
		}

		void onInitializeItem(GameObject go, int index)
		{
			// The row looks up its own entry from this index.
			go.GetComponent<ContentLevelUpListItem>().setData(index);
		}

		void OnEventListChanged(Event_EventListChanged e)
		{
			update();
		}
	}
}
