/*
 * Keeps one handler object for each of eleven event kinds and passes data to all of them together.
 * Server event settings arrive through setAllEventData and the player's own progress through
 * setAllMyData. refresh then decides again which events are active and tells listeners through
 * Event_EventListChanged. hasUnreceivedRewardOrCanToPlay and getCooltimeForNext combine the
 * handlers' answers into one value for badges and timers.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System.Linq;
using UnityEngine;

namespace Coma.OutGame.Event
{
	public class AllEventData
	{
		/// <summary>
		/// Every handler is created here and none is ever null, so the set and query methods below
		/// can call them without checks.
		/// </summary>
		public AllEventData()
		{
			levelUpEvent = new LevelUpEvent();
			lotteryEvent = new LotteryEvent ();
			gunshotEvent = new GunshotEvent ();
			serverOpenFundEvent = new ServerOpenFundEvent ();
			nConnectEvent = new NConnectEvent ();
			keepConnectEvent = new KeepConnectEvent ();
			disposableVIPPackageEvent = new DisposableVIPPackageEvent ();
			repeatableVIPPackageEvent = new RepeatableVIPPackageEvent ();
			hotSaleEvent = new HotSaleEvent ();
			cashConsumeEvent = new CashConsumeEvent ();
			cashChargeEvent = new CashChargeEvent ();
		}

		/// <summary>
		/// The setters are private, so a handler is never replaced, and references to it held
		/// elsewhere stay current after new data is loaded.
		/// </summary>
		public LevelUpEvent levelUpEvent { get; private set; }
		public LotteryEvent lotteryEvent { get; private set; }
		public GunshotEvent gunshotEvent { get; private set; }
		public ServerOpenFundEvent serverOpenFundEvent { get; private set; }
		public NConnectEvent nConnectEvent { get; private set; }
		public KeepConnectEvent keepConnectEvent { get; private set; }
		public DisposableVIPPackageEvent disposableVIPPackageEvent { get; private set; }
		public RepeatableVIPPackageEvent repeatableVIPPackageEvent { get; private set; }
		public HotSaleEvent hotSaleEvent { get; private set; }
		public CashConsumeEvent cashConsumeEvent { get; private set; }
		public CashChargeEvent cashChargeEvent { get; private set; }

		/// <summary>
		/// A key missing from jo gives a null token. The level-up, lottery and gunshot handlers
		/// treat that as no events and clear their lists.
		/// </summary>
		public void setAllEventData (JObject jo) {
			levelUpEvent.setEventData(jo["eventlevelupsettings"]);
			lotteryEvent.setEventData(jo["eventLotterySettings"]);
			gunshotEvent.setEventData(jo["eventGunshootSettings"]);
			serverOpenFundEvent.setEventData (jo["eventServerOpenFund"]);
			nConnectEvent.setEventData (jo["eventServerNConnect"]);
			keepConnectEvent.setEventData (jo["eventServerKeepConnect"]);
			disposableVIPPackageEvent.setEventData (jo["eventServerDisposeablePackage"]);
			repeatableVIPPackageEvent.setEventData (jo["eventServerRepeatPackage"]);
			hotSaleEvent.setEventData (jo["eventHotSale"]);
			cashConsumeEvent.setEventData(jo["eventPeriChargeConsume"]);
			// The consume and charge handlers read the same settings key, so both are always
			// loaded from one block.
			cashChargeEvent.setEventData(jo["eventPeriChargeConsume"]);
		}
		
		/// <summary>
		/// Level-up, lottery and gunshot progress come from the JSON string der.record. The other
		/// handlers take ready-made fields of der directly.
		/// </summary>
		public void setAllMyData(DC_EVENT_RECORD der) {
			DataManager.Instance.temporaryValues.cashValueMinus = 0;
			DataManager.Instance.temporaryValues.cashValuePlus = 0;
			
			// A malformed record throws here, after the two cash values are zeroed but before any
			// handler is updated.
			JObject jo = JObject.Parse(der.record);
			
			levelUpEvent.setMyData(jo["event_levelup"]);
			lotteryEvent.setMyData(jo["event_lottery"]);
			gunshotEvent.setMyData(jo["event_gunshoot"]);
			serverOpenFundEvent.setMyData (der.serverOpenEventFund);
			nConnectEvent.setMyData (der.serverNConnect);
			keepConnectEvent.setMyData (der.serverKeepConnect);
			disposableVIPPackageEvent.setMyData (der.serverVipDisposable);
			repeatableVIPPackageEvent.setMyData (der.serverVipRepeat);
			hotSaleEvent.setMyData (der.serverHotSale);
			cashConsumeEvent.setMyData(der.serverPeriChargeConsume);
			// As with the settings, consume and charge share one source value.
			cashChargeEvent.setMyData(der.serverPeriChargeConsume);
		}

		/// <summary>
		/// Every handler is refreshed before the event is sent, so listeners such as the repeatable
		/// VIP package list read settled state when they call their own update.
		/// </summary>
		public void refresh()
		{
			levelUpEvent.refresh ();
			lotteryEvent.refresh ();
			gunshotEvent.refresh ();
			serverOpenFundEvent.refresh ();
			nConnectEvent.refresh ();
			keepConnectEvent.refresh ();
			disposableVIPPackageEvent.refresh ();
			repeatableVIPPackageEvent.refresh ();
			hotSaleEvent.refresh ();
			cashConsumeEvent.refresh();
			cashChargeEvent.refresh();
			
			EventManager.Send<Event_EventListChanged> (default(Event_EventListChanged), false);
		}

		/// <summary>
		/// The chain stops at the first true result, so handlers further down are not queried once
		/// an earlier one reports something pending.
		/// </summary>
		public bool hasUnreceivedRewardOrCanToPlay()
		{
			return levelUpEvent.hasUnreceivedReward () ||
				lotteryEvent.canToPlay () ||
				gunshotEvent.canToPlay () ||
				serverOpenFundEvent.hasUnreceivedReward () ||
				nConnectEvent.hasUnreceivedReward () ||
				keepConnectEvent.hasUnreceivedReward () ||
				disposableVIPPackageEvent.canToBuy () ||
				repeatableVIPPackageEvent.canToBuy () ||
				hotSaleEvent.canToBuy () ||
				cashConsumeEvent.hasUnreceivedReward () ||
				cashChargeEvent.hasUnreceivedReward();
		}

		/// <summary>
		/// Lottery and gunshot return 0 when no plays remain or the event is not valid. For
		/// example, lottery 30, gunshot 0 and keep-connect 120 give 0.
		/// </summary>
		public int getCooltimeForNext()
		{
			return Mathf.Min (	lotteryEvent.getCooltimeForNext (),
							 	gunshotEvent.getCooltimeForNext (),
							 	keepConnectEvent.getCooltimeForNext ());
		}
	}
}
