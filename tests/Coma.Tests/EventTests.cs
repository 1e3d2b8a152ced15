using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Coma.Data;
using Coma.OutGame.Attendance;
using Coma.OutGame.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// Attendance, the events hub with its panels, the server-open N-day event and the first-charge event, reached from the
	// Lobby as a user does. The server's clock reads 2026-01-01; the events run through December and January.
	public class EventTests
	{
		const string Running = "'startDate':'2025-12-01T00:00:00Z','endDate':'2026-02-01T00:00:00Z'", running = "'startdate':'2025-12-01T00:00:00Z','enddate':'2026-02-01T00:00:00Z'";

		// The player's event records (a DC_EVENT_RECORD row, each field a JSON text), none yet but those a test gives.
		static JObject Record(string fields)
		{
			JObject record = JObject.Parse("{'record':'{}','serverOpenEventFund':'{}','serverNConnect':'{}','serverKeepConnect':'{}','serverVipDisposable':'{}'," +
				"'serverVipRepeat':'{}','serverHotSale':'{}','serverPeriChargeConsume':'{}','serverFirstCharge':'{}','serverOpenEventCompleteIDS':''}");
			record.Merge(JObject.Parse(fields));
			return record;
		}

		// A player at the Lobby with these event settings (as the login's EventAllList sends them, deflated) and records.
		static Session Events(string settings, string record = "{}", string account = "{}") => new Session(r =>
		{
			var deflated = new MemoryStream();
			using (var deflate = new DeflateStream(deflated, CompressionMode.Compress))
				deflate.Write(Encoding.UTF8.GetBytes(JObject.Parse(settings).ToString()));
			r["EventAllList"] = new JObject { ["compressed_data"] = Convert.ToBase64String(deflated.ToArray()), ["server_open_time"] = "2025-12-30T00:00:00Z" };
			r["EventMyRecord"] = new JObject { ["event_record"] = Record(record) };
			((JObject)r["GetMyAccountInfo"]["account_info"]).Merge(JObject.Parse(account));
		});

		static string Args(Session s, string request) => s.Sent(request).Last()["args"].ToString(Formatting.None);

		// A tap on the object, and a second of frames.
		static void Tap(Component button)
		{
			UICamera.Click(button.gameObject);
			Host.RunFor(1f);
		}

		// Events hub: the buyer count of the server-open fund is asked on opening; the menu lists only the running events,
		// shows the first one's panel, and a tap on another entry shows that one's.
		[Fact]
		public void EventsHubListsTheRunningEventsAndShowsTheChosenOne()
		{
			using var s = Events("{'eventlevelupsettings':{'1':{'key':1," + Running + ",'level':1,'reward':'3,100,1'}}," +
				"'eventLotterySettings':{'1':{'key':7,'startDate':'2025-11-01T00:00:00Z','endDate':'2025-12-01T00:00:00Z'}}," +
				"'eventServerOpenFund':{'1':{'event_id':3," + running + ",'price':100,'detail':'[]','detail_buycount':'[]','comment':''}}}");
			s.Reply("EventGetServerOpenFundBuyCount", JObject.Parse("{'event_id':3,'buycount':12}"));
			Player.Program.Command("click Lobby/OnEventButton");
			Assert.Equal("[]", Args(s, "EventGetServerOpenFundBuyCount"));
			Transform menu = Host.Find("Lobby/Event/__UI_ScrollView").transform;
			Assert.Equal(new[] { "UI.Event.EventType.LevelUp", "UI.Event.EventType.ServerOpenFund" },
				menu.GetComponentsInChildren<EventMenuListItem>().Skip(1).Select(item => item.__UI_Label_Name.text));
			Assert.True(Host.Find("Lobby/Event/LevelUp").activeSelf);
			Assert.False(Host.Find("Lobby/Event/ServerOpenFund").activeSelf);

			Tap(Host.Find("Lobby/Event/__UI_ScrollView").transform.GetChild(2));
			Assert.False(Host.Find("Lobby/Event/LevelUp").activeSelf);
			Assert.Equal("0012", Label("Lobby/Event/ServerOpenFund/label_buyerValue"));
		}

		// Level-up rewards: a tier that the account's level reaches is claimed, and the reply's record marks it received;
		// a higher tier can't be claimed yet.
		[Fact]
		public void LevelUpRewardIsClaimedOnceTheLevelIsReached()
		{
			using var s = Events("{'eventlevelupsettings':{'1':{'key':1," + Running + ",'level':1,'reward':'3,100,1'},'2':{'key':2," + Running + ",'level':5,'reward':'3,500,1'}}}");
			s.Reply("EventLevelupItemGet", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'record':'{\\'event_levelup\\':[{\\'level\\':1}]}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			ContentLevelUpListItem[] rows = Host.Find("Lobby/Event/LevelUp").GetComponentsInChildren<ContentLevelUpListItem>().Skip(1).ToArray();
			Assert.Equal("100", rows[0].__UI_RewardSlot[0].__UI_Label_Count.text);
			Assert.False(rows[1].__UI_Button_Receive.isEnabled);

			Tap(rows[0].__UI_Button_Receive);
			Assert.Equal("[1]", Args(s, "EventLevelupItemGet"));
			Assert.True(rows[0].__UI_GameObject_Completed.activeSelf);
			Assert.False(rows[0].__UI_Button_Receive.isEnabled);
		}

		// Scratch lottery: a scratch shows the won amount in the pop-up's slots and the total won, and the start button then
		// waits out the cooldown.
		[Fact]
		public void LotteryScratchShowsTheWonAmount()
		{
			using var s = Events("{'eventLotterySettings':{'1':{'key':7,'minlevel':1," + Running + ",'todayplay':3,'minreward':10,'maxreward':100,'cooltime':600}}}");
			s.Reply("EventLotteryScratch", new JObject { ["event_record"] = Record("{'record':'{\\'event_lottery\\':{\\'key\\':7,\\'todayplay\\':1,\\'totalperi\\':50,\\'peri\\':50,\\'lastplaytime\\':\\'2026-01-01T00:00:00Z\\'}}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			Assert.Equal("100", Label("Lobby/Event/Lottery/__UI_Label_RewardMaxValue"));
			Assert.True(Host.Find("Lobby/Event/Lottery/__UI_Button_Start").GetComponent<UIButton>().isEnabled);

			Player.Program.Command("click Lobby/Event/Lottery/__UI_Button_Start");
			Assert.Equal("[]", Args(s, "EventLotteryScratch"));
			Assert.Equal("50", Label("Lobby/Event/PopUpLottery/__UI_SlotArray2/__UI_Label"));
			Assert.Equal("50", Label("Lobby/Event/Lottery/__UI_Label_AccumulationValue"));
			Assert.False(Host.Find("Lobby/Event/Lottery/__UI_Button_Start").GetComponent<UIButton>().isEnabled);
		}

		// Gunshot roulette: a shot spins the wheel for ten seconds, marks the hole of the amount won halfway through, and
		// ends showing the next shot's higher cost.
		[Fact]
		public void GunshotMarksTheWonAmountOnTheWheel()
		{
			using var s = Events("{'eventGunshootSettings':{'1':{'key':8,'minlevel':1," + Running + ",'todayplay':3,'firstshootcost':100,'increaseshootcost':20,'rewardpercent':10}}}");
			s.Reply("EventGunshoot", new JObject { ["event_record"] = Record("{'record':'{\\'event_gunshoot\\':{\\'key\\':8,\\'todayplay\\':1,\\'totalplay\\':1,\\'totalperi\\':130,\\'peri\\':130,\\'lastplaytime\\':\\'2026-01-01T00:00:00Z\\'}}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			Assert.Equal("130", Label("Lobby/Event/Gunshot/__UI_Label_RouletteText2"));

			Player.Program.Command("click Lobby/Event/Gunshot/__UI_Button_Start");
			Assert.Equal("[]", Args(s, "EventGunshoot"));
			Player.Program.Command("wait 5");
			Assert.True(Host.Find("Lobby/Event/Gunshot/130").activeSelf);
			Assert.Equal("100", Label("Lobby/Event/Gunshot/__UI_Label_CurrentCostValue"));
			Player.Program.Command("wait 5");
			Assert.Equal("120", Label("Lobby/Event/Gunshot/__UI_Label_CurrentCostValue"));
		}

		// Server-open fund: the ticket is bought after a yes, which counts the buyer and opens the level rewards; a reached
		// level's reward is then claimed.
		[Fact]
		public void ServerOpenFundTicketIsBoughtThenALevelRewardClaimed()
		{
			using var s = Events("{'eventServerOpenFund':{'1':{'event_id':3," + running + ",'price':100,'detail':'[{\\'accountlv\\':1,\\'reward\\':\\'4,50,1\\'}]'," +
				"'detail_buycount':'[]','buycount':12,'comment':'Fund'}}}", "{'serverOpenEventFund':'{\\'event_id\\':3}'}", "{'c_money':500}");
			s.Reply("EventGetServerOpenFundBuyCount", JObject.Parse("{'event_id':3,'buycount':12}"));
			s.Reply("EventServerOpenFundBuy", new JObject { ["serveropenfund_buycount"] = "13", ["event_record"] = Record("{'serverOpenEventFund':'{\\'event_id\\':3,\\'isrealbuy\\':true}'}") });
			s.Reply("EventServerOpenFundDetailGetItem", JObject.Parse("{'reward_drop_item':[]}"));
			Player.Program.Command("click Lobby/OnEventButton");
			ContentServerOpenFundListItem row = Host.Find("Lobby/Event/ServerOpenFund/scrollView").GetComponentsInChildren<ContentServerOpenFundListItem>()[1];
			Assert.False(row.uiElements.Button_Reward.isEnabled);

			Player.Program.Command("click Lobby/Event/ServerOpenFund/button_buy");
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Equal("[3]", Args(s, "EventServerOpenFundBuy"));
			Assert.Equal(13, EventGlobals.allEventData.serverOpenFundEvent.getEvent().buycount);
			Assert.False(Host.Find("Lobby/Event/ServerOpenFund/button_buy").GetComponent<UIButton>().isEnabled);
			Assert.True(row.uiElements.Button_Reward.isEnabled);

			Tap(row.uiElements.Button_Reward);
			Assert.Equal("[3,1]", Args(s, "EventServerOpenFundDetailGetItem"));
		}

		// N-day login calendar: the first day not yet claimed is chosen, its reward claimed; the reply's record drops it from
		// the list, and the next day waits for its login.
		[Fact]
		public void NConnectDayRewardIsClaimedAndLeavesTheList()
		{
			using var s = Events("{'eventServerNConnect':{'1':{'event_id':4,'startdate':'2025-12-25T00:00:00Z','day':14," +
				"'detail':'[{\\'day\\':1,\\'reward\\':\\'3,10,1\\'},{\\'day\\':2,\\'important\\':1,\\'reward\\':\\'4,5,1\\'}]'}}}",
				"{'serverNConnect':'{\\'event_id\\':4,\\'daycount\\':1}'}");
			s.Reply("EventServerNConnectGetItem", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverNConnect':'{\\'event_id\\':4,\\'daycount\\':1,\\'getdaylist\\':[1]}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			ContentNConnect panel = Host.Find("Lobby/Event/NConnect").GetComponent<ContentNConnect>();
			Assert.Equal(2, panel.uiElements.scrollView.GetComponentsInChildren<ContentNConnectListItem>().Length - 1);
			Assert.Equal("10", panel.uiElements.rewardSlots[0].__UI_Label_Count.text);

			Player.Program.Command("click Lobby/Event/NConnect/Button_Reward");
			Assert.Equal("[4,1]", Args(s, "EventServerNConnectGetItem"));
			Assert.Single(panel.uiElements.scrollView.GetComponentsInChildren<ContentNConnectListItem>().Skip(1));
			Assert.Equal("5", panel.uiElements.rewardSlots[0].__UI_Label_Count.text);
			Assert.False(panel.uiElements.Button_Reward.isEnabled);
		}

		// Keep-connected rewards: a tier whose minutes the play time has reached is claimed and then shows completed; a
		// longer tier still counts down.
		[Fact]
		public void KeepConnectTierIsClaimedOnceItsTimeIsPlayed()
		{
			using var s = Events("{'eventServerKeepConnect':{'1':{'event_id':5," + running + ",'detail':'[{\\'minute\\':60,\\'reward\\':\\'3,50,1\\'},{\\'minute\\':10,\\'reward\\':\\'3,10,1\\'}]'}}}",
				"{'serverKeepConnect':'{\\'event_id\\':5,\\'cumulativetime\\':700}'}");
			s.Reply("EventServerKeepConnectGetItem", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverKeepConnect':'{\\'event_id\\':5,\\'cumulativetime\\':700,\\'getminutelist\\':[10]}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			ContentKeepConnectListItem[] rows = Host.Find("Lobby/Event/KeepConnect").GetComponentsInChildren<ContentKeepConnectListItem>().Skip(1).ToArray();
			Assert.True(rows[0].uiElements.Button_Reward.gameObject.activeSelf);
			Assert.True(rows[1].uiElements.GameObject_Progress.activeSelf);

			Tap(rows[0].uiElements.Button_Reward);
			Assert.Equal("[5,10]", Args(s, "EventServerKeepConnectGetItem"));
			Assert.True(rows[0].uiElements.GameObject_Completed.activeSelf);
			Assert.False(rows[0].uiElements.Button_Reward.gameObject.activeSelf);
		}

		// VIP packages: a one-time package is bought after a yes (its name goes base64) and then shows bought; a repeatable
		// package is bought the same way from the next menu entry.
		[Fact]
		public void VipPackagesAreBoughtByName()
		{
			const string package = "[{\\'packagename\\':\\'Gold Box\\',\\'reward\\':\\'3,10,1\\',\\'originalprice\\':100,\\'saleprice\\':50}]";
			using var s = Events("{'eventServerDisposeablePackage':{'1':{'event_id':6," + running + ",'detail':'" + package + "'}}," +
				"'eventServerRepeatPackage':{'1':{'event_id':9," + running + ",'cooltime':86400,'detail':'" + package + "'}}}");
			s.Reply("EventServerVipDisposableReward", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverVipDisposable':'{\\'event_id\\':6,\\'packagenames\\':[\\'Gold Box\\']}'}") });
			s.Reply("EventServerVipRepeatReward", JObject.Parse("{'reward_drop_item':[]}"));
			Player.Program.Command("click Lobby/OnEventButton");
			ContentVIPPackageDisposableListItem once = Host.Find("Lobby/Event/VIPPackageDisposable").GetComponentsInChildren<ContentVIPPackageDisposableListItem>()[1];
			Assert.Equal("50", once.uiElements.Label_PriceFinal.text);
			Tap(once.uiElements.Button_Reward);
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Equal("[6,\"R29sZCBCb3g=\"]", Args(s, "EventServerVipDisposableReward"));
			Assert.True(once.uiElements.GameObject_Completed.activeSelf);

			Tap(Host.Find("Lobby/Event/__UI_ScrollView").transform.GetChild(2));
			Tap(Host.Find("Lobby/Event/VIPPackageRepeatable").GetComponentsInChildren<ContentVIPPackageRepeatableListItem>()[1].uiElements.Button_Reward);
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Equal("[9,\"R29sZCBCb3g=\"]", Args(s, "EventServerVipRepeatReward"));
		}

		// Hot sale: an offer is bought after a yes until the player's limit, which then shows it sold out.
		[Fact]
		public void HotSaleOfferIsBoughtUpToThePlayersLimit()
		{
			using var s = Events("{'eventHotSale':{'1':{'event_id':10," + Running + ",'detail':'[{\\'key\\':1,\\'reward\\':\\'3,10,1\\',\\'price\\':100,\\'salePrice\\':50,\\'buyCountPerUser\\':2}]'}}}",
				"{'serverHotSale':'{\\'event_id\\':10,\\'buyrewardinfolist\\':[{\\'key\\':1,\\'count\\':1}]}'}");
			s.Reply("EventHotSaleGet", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverHotSale':'{\\'event_id\\':10,\\'buyrewardinfolist\\':[{\\'key\\':1,\\'count\\':2}]}'}") });
			Player.Program.Command("click Lobby/OnEventButton");
			ContentHotSaleListItem offer = Host.Find("Lobby/Event/HotSale").GetComponentsInChildren<ContentHotSaleListItem>()[1];
			Assert.True(offer.uiElements.Button_Buy.isEnabled);

			Tap(offer.uiElements.Button_Buy);
			Player.Program.Command("click Lobby/MessageBox(Clone)/button_yes");
			Assert.Equal("[10,1]", Args(s, "EventHotSaleGet"));
			Assert.False(offer.uiElements.Button_Buy.isEnabled);
			Assert.True(offer.uiElements.GameObject_Completed.activeSelf);
		}

		// Cash charge and consume rewards: a tier whose amount is reached is claimed with its kind.
		[Fact]
		public void CashChargeAndConsumeTiersAreClaimedByKind()
		{
			using var s = Events("{'eventPeriChargeConsume':{'1':{'event_id':11," + Running + ",'detailCharge':'[{\\'key\\':1,\\'reward\\':\\'3,10,1\\',\\'conditionPeri\\':100}]'," +
				"'detailConsume':'[{\\'key\\':2,\\'reward\\':\\'3,10,1\\',\\'conditionPeri\\':500}]'}}}",
				"{'serverPeriChargeConsume':'{\\'event_id\\':11,\\'chargePeri\\':150,\\'consumePeri\\':600}'}");
			s.Reply("EventPeriChargeConsumeGet", JObject.Parse("{'reward_drop_item':[]}"));
			Player.Program.Command("click Lobby/OnEventButton");
			ContentCashConsumeListItem consume = Host.Find("Lobby/Event/CashConsume").GetComponentsInChildren<ContentCashConsumeListItem>()[1];
			Tap(consume.uiElements.Button_Reward);
			Assert.Equal("[11,2,\"consume\"]", Args(s, "EventPeriChargeConsumeGet"));

			Tap(Host.Find("Lobby/Event/__UI_ScrollView").transform.GetChild(2));
			ContentCashChargeListItem charge = Host.Find("Lobby/Event/CashCharge").GetComponentsInChildren<ContentCashChargeListItem>()[1];
			Tap(charge.uiElements.Button_Reward);
			Assert.Equal("[11,1,\"charge\"]", Args(s, "EventPeriChargeConsumeGet"));
		}

		// Attendance: opening it checks in; the day's waiting reward is taken at once, reaches the account and shows in
		// its pop-up; a charge day that is due is claimed from the charge list.
		[Fact]
		public void AttendanceChecksInTakesTheDaysRewardAndAChargeDay()
		{
			using var s = new Session(r =>
			{
				r["CheckAttendance"] = JObject.Parse("{'attendance_info':{'reward_get':1,'mon_cnt':2,'cont_cnt':2,'pay_state':'1'}}");
				r["GetAttendanceReward"] = JObject.Parse("{'attendance_info':{'mon_cnt':2,'cont_cnt':2,'pay_state':'1'},'reward_drop_item_1':[{'item_uid':50,'item_sid':10,'item_amt':1}]}");
				r["GetCashChargeAttendanceReward"] = JObject.Parse("{'attendance_info':{'mon_cnt':2,'cont_cnt':2,'pay_state':'2'}}");
			});
			Player.Program.Command("click Lobby/OnAttendanceButton");
			Assert.Single(s.Sent("CheckAttendance"));
			Assert.Equal("[0]", Args(s, "GetAttendanceReward"));
			Assert.Equal(10, DataManager.Instance.items.Single().sid);
			// The panels: two days of the month attended, the first streak day done, no accumulation yet; the day's
			// reward shows in its pop-up until closed.
			Assert.True(Host.Find("Lobby/Attendance/AttendanceNormal/__UI_Grid/1/__UI_Completed").activeSelf);
			Assert.False(Host.Find("Lobby/Attendance/AttendanceNormal/__UI_Grid/2/__UI_Completed").activeSelf);
			Assert.True(Host.Find("Lobby/Attendance/AttendanceContinuous/__UI_ItemArray0/__UI_Completed").activeSelf);
			Assert.Equal("0/7", Label("Lobby/Attendance/AttendanceAccumulation/__UI_Label_Content"));
			Assert.Equal("UI.Attendance.RewardResult.Month.Title", Label("Lobby/Attendance/RewardResult/__UI_Label_Title"));
			Assert.Equal("10", Label("Lobby/Attendance/RewardResult/__UI_RewardSlotGrid/0/__UI_Label_Count"));
			Player.Program.Command("click Lobby/Attendance/RewardResult/__UI_Button_Close");
			Assert.False(Host.Find("Lobby/Attendance/RewardResult").activeSelf);

			AttendanceChargeListItem day = Host.Find("Lobby/Attendance/AttendanceCharge").GetComponentsInChildren<AttendanceChargeListItem>()[1];
			Assert.Equal("01/01", day.__UI_Label_Date.text);
			Tap(day.__UI_Button_Receive);
			Assert.Equal("[1]", Args(s, "GetCashChargeAttendanceReward"));
			Assert.True(day.__UI_Completed.activeSelf);
		}

		// Server-open N-day event: the first day's goals are listed under their kind's tab; a completed goal's reward is
		// taken, and the reply's record shows it received.
		[Fact]
		public void NDayGoalRewardIsTakenOnceCompleted()
		{
			using var s = Events("{'eventServerOpenNdaySettings':{'1':{'event_id':21,'day':1,'conditionType':1,'conditionParam':5,'reward':'3,10,1'}," +
				"'2':{'event_id':22,'day':2,'conditionType':1,'conditionParam':10,'reward':'3,20,1'}}}", "{'serverOpenEventCompleteIDS':'21'}");
			s.Reply("EventServerOpenNdayRewardGet", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverOpenEventCompleteIDS':'-21'}") });
			Player.Program.Command("click Lobby/OnEventNDayButton");
			Assert.Equal(2, Host.Find("Lobby/EventNDay/ScrollView_Day").GetComponentsInChildren<Coma.OutGame.EventNDay.DayListItem>().Length - 1);
			Coma.OutGame.EventNDay.RewardListItem goal = Host.Find("Lobby/EventNDay/ScrollView_Reward").GetComponentsInChildren<Coma.OutGame.EventNDay.RewardListItem>()[1];
			Assert.True(goal.uiElements.Button_Reward.isEnabled);

			Tap(goal.uiElements.Button_Reward);
			Assert.Equal("[21]", Args(s, "EventServerOpenNdayRewardGet"));
			Assert.False(goal.uiElements.Button_Reward.isEnabled);
			Assert.True(goal.uiElements.GameObject_CompletedAndRewardReceived.activeSelf);
		}

		const string FirstCharge = "{'eventServerFirstCharge':{'1':{'event_id':31," + running + ",'bglink':'','reward':'3,100,1;4,10,1'}}}";

		// First charge: before any charge the button opens the offer with its rewards, whose store button leads to the
		// store's cash tab.
		[Fact]
		public void FirstChargeOfferShowsItsRewardsAndLeadsToTheStore()
		{
			using var s = Events(FirstCharge);
			Player.Program.Command("click Lobby/OnEventFirstChargeButton");
			var offer = Host.Find("Lobby/EventFirstCharge").GetComponent<Coma.OutGame.EventFirstCharge.EventFirstCharge>();
			Assert.Equal(new[] { "100", "10" }, offer.uiElements.RewardSlotArray.Where(slot => slot.gameObject.activeSelf).Select(slot => slot.__UI_Label_Count.text));
			Player.Program.Command("click Lobby/EventFirstCharge/Button_GoToStore");
			Assert.Equal("Store", Application.loadedLevelName);
		}

		// After the first charge the button takes the reward at once, without the offer; once taken, it leads to the store.
		[Fact]
		public void FirstChargeRewardIsTakenAtOnceThenTheButtonLeadsToTheStore()
		{
			using var s = Events(FirstCharge, "{'serverFirstCharge':'{\\'event_id\\':31,\\'type\\':1}'}");
			s.Reply("EventServerFirstChargeReward", new JObject { ["reward_drop_item"] = new JArray(), ["event_record"] = Record("{'serverFirstCharge':'{\\'event_id\\':31,\\'type\\':2}'}") });
			Player.Program.Command("click Lobby/OnEventFirstChargeButton");
			Assert.Equal("[31]", Args(s, "EventServerFirstChargeReward"));
			Assert.Null(Host.Find("Lobby/EventFirstCharge"));
			Player.Program.Command("click Lobby/OnEventFirstChargeButton");
			Assert.Equal("Store", Application.loadedLevelName);
		}
	}
}
