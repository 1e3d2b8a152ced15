/*
 * Holds global event state: the selected menu type, whose setter sends
 * Event_SelectedEventMenuTypeChanged only when the value really changes, and one shared
 * AllEventData instance created when the type initializes.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using CommonDataClass;
using UnityEngine;

namespace Coma.OutGame.Event
{
	public class EventGlobals
	{
		private static EventMenuType _selectedEventMenuType = EventMenuType.None;
		public static EventMenuType selectedEventMenuType {
			get { return _selectedEventMenuType; }
			set { 
				if (value == _selectedEventMenuType)
					return;

				_selectedEventMenuType = value;
				EventManager.Send<Coma.OutGame.UILogicEvent.Event_SelectedEventMenuTypeChanged> (default(Coma.OutGame.UILogicEvent.Event_SelectedEventMenuTypeChanged), false);
			}
		}

		public static AllEventData allEventData = new AllEventData();
	}
}
