/*
 * Runs the mine screen. It requests the mine state from the server, turns each mine_info entry
 * into a MinerState with a countdown in seconds, and spawns one Miner clone per entry that walks
 * the waypoints under line. OnMineInfo handles the reply to every mine request and rebuilds the
 * miners, the label and both buttons from DataManager. A one-second UpdateMiners tick counts down
 * the shared masters list and removes miners that finish, and a finished Miner's callback turns on
 * the collect button through isMineActivate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.Data;
using Coma.Data.Server;
using Coma.Utility;
using Coma.Network;
using Coma.Game.GUI;
using CommonDataClass;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mine
{
	public class Mine : OutGameScene
	{
		#region Inspector
		[Serializable]
		public struct MineAttribute
		{
			[System.Serializable]
			public struct Popups{
				public MineResultPopup rewardPopup;
				public MineInfoPopup detailPopup;
				public GameObject infoPopUp;
				public UIButton infoPopUp_button;
				public UILabel infoPopUp_title;
				public UILabel infoPopUp_info;
			}

			public GameObject root;
			public GameObject deployMasterPrefab;
			/// <summary>
			/// The world positions of its children, in child order, become the waypoints in path.
			/// </summary>
			public Transform line;
			/// <summary>
			/// Parent of the miner clones; InitMiners empties it, and UpdateTowerState compares its
			/// child count with the number of owned masters.
			/// </summary>
			public Transform mastersRoot;
			public UIButton towerButton;
			public UIButton mineButton;
			public UILabel enchantLabel;
			public UIButton jewelButton;
			public UIButton infoButton;
			/// <summary>
			/// Seconds ProcessAdvice waits after replaying the advice tween.
			/// </summary>
			public float adviceDelay;
			public UILabel adviceLabel;
			/// <summary>
			/// Localization keys shown in turn; it must hold at least one entry, because index 0 is
			/// read before any length check.
			/// </summary>
			public string[] advices;
			public Popups popups;
		}
		public MineAttribute mineAttribute;
		public Jewel jewelWindow;
		#endregion

		/// <summary>
		/// Countdown for one character in the mine. Mine and MineInfoPopup share it by reference,
		/// so ticks made by UpdateMiners show up when the popup refreshes.
		/// </summary>
		public class MinerState
		{
			public int sid;
			public int remainSec;
			public Miner miner;
			/// <summary>
			/// Full mining time in seconds after the VIP reduction; AddMiner uses it to place the
			/// miner along the path.
			/// </summary>
			public int duration;
			public int immediateEndCost;
		}

		enum Mode{
			Mine,
			Jewel,
		}

		List<Vector3> path = new List<Vector3>();

		/// <summary>
		/// Turns on the collect button. A finished miner or a non-empty complete_char_sids sets it,
		/// and only RequestResult clears it, after collecting.
		/// </summary>
		bool isMineActivate = false;

		protected override void Awake()
		{
			base.Awake();
			mineAttribute.popups.detailPopup.gameObject.SetActive(false);
			mineAttribute.popups.rewardPopup.gameObject.SetActive(false);
			mineAttribute.popups.infoPopUp.SetActive(false);
			mineAttribute.deployMasterPrefab.SetActive(false);
			jewelWindow.gameObject.SetActive(false);

			EventManager.Add<UpdateMineJewelInfo>(OnUpdateMinJewelInfo);
			EventManager.Add<MineJewelPopUpVisibleChanged> (OnMineJewelPopUpVisibleChanged);
			EventManager.Add<UIHistoryManagerBeforeGoBack> (OnUIHistoryManagerBeforeGoBack);
			EventManager.Add<Mine_SendMasters>(OnSendMasters);
		}

		protected override void Start()
		{
			base.Start();

			EventManager.Send<SetCurrentScene>(new SetCurrentScene(this, "Lobby"));
			
			ZENMETORTextUtil.localize(mineAttribute.popups.infoPopUp_title, "UI.Mine.Name.2");
			int tax = (int)GlobalValueTable.Get(98).valueNum;
			ZENMETORTextUtil.localize(mineAttribute.popups.infoPopUp_info, "UI.Mine.Help",ZENMETORTextUtil.currencyFormat(tax));
			EventDelegate.Set(mineAttribute.popups.infoPopUp_button.onClick, delegate() {
				mineAttribute.popups.infoPopUp.SetActive(false);
			});

			ZENMETORTextUtil.localizeButton (mineAttribute.infoButton, "UI.ArenaNormal.Help.Title");
			EventDelegate.Set(mineAttribute.infoButton.onClick, delegate()
			{
				mineAttribute.popups.infoPopUp.SetActive(true);
				ZENMETORTextUtil.localizeButton(mineAttribute.popups.infoPopUp_button, "UI.Common.Ok");
			});

			InitPath();

			EventDelegate.Set(mineAttribute.jewelButton.onClick, delegate()
			{
				jewelWindow.Show();
			});
			

			SetMode(Mode.Mine);
			CheckAndStartTutorialFlag(TutorialStep.Tutorial29);

			StartCoroutine(ProcessAdvice());
		}

		/// <summary>
		/// Cycles the advice texts without end. It shows a text, waits until the label's
		/// TweenPosition reports finished, and moves the index forward with wraparound (three
		/// advices go 0, 1, 2, 0). It then replays the tween with the new text and waits
		/// adviceDelay seconds.
		/// </summary>
		IEnumerator ProcessAdvice()
		{
			int adviceIndex = 0;
			TweenPosition tweens = mineAttribute.adviceLabel.GetComponent<TweenPosition>();
			bool finished = false;
			EventDelegate.Set(tweens.onFinished, delegate() {
				finished = true;
			});
			while(true)
			{
				finished = false;
				ZENMETORTextUtil.localize(mineAttribute.adviceLabel, mineAttribute.advices[adviceIndex]);

				while(!finished)
					yield return 0;
				finished = false;

				adviceIndex++;
				if(mineAttribute.advices.Length <= adviceIndex)
					adviceIndex = 0;

				ZENMETORTextUtil.localize(mineAttribute.adviceLabel, mineAttribute.advices[adviceIndex]);
				tweens.ReplayTweeners();

				yield return new WaitForSeconds(mineAttribute.adviceDelay);
			}
		}

		#region Mine
		/// <summary>
		/// Entering Mine mode always requests the mine info again, so returning from the jewel
		/// window refreshes the miners through OnMineInfo; Jewel mode only hides the mine root.
		/// </summary>
		void SetMode(Mode mode)
		{
			switch (mode)
			{
				case Mode.Mine:
					mineAttribute.root.SetActive(true);
					
					ZENMETORTextUtil.localize(mineAttribute.towerButton.transform, "Label", "UI.Mine.Name.1", Singleton<DataManager>.Instance.accountInfo.n_name);
					Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetMineInfo, OnMineInfo);

					break;
				case Mode.Jewel:
					mineAttribute.root.SetActive(false);
					break;
			}
		}

		void InitPath()
		{
			mineAttribute.mastersRoot.position = mineAttribute.line.position;
			path.Clear();
			for (int i = 0; i < mineAttribute.line.childCount; i++)
				path.Add(mineAttribute.line.GetChild(i).position);
		}

		List<MinerState> masters = new List<MinerState>();
		/// <summary>
		/// Converts minutes to seconds and subtracts the VIP level's mineCompleteTime, never going
		/// below 0; for example, 60 minutes with a reduction of 600 gives 3600 - 600 = 3000.
		/// </summary>
		int getDuration(int minutes)
		{
			int result = minutes * 60;
			VipTable vipInfo = VipTable.Get(Singleton<DataManager>.Instance.accountInfo.vip_lv);
			if(vipInfo != null)
				result = Mathf.Max(0, result - vipInfo.mineCompleteTime);
			return result;
		}
		int getImmediateEndCost(int minutes)
		{
			int result = 1;

			MineTable table = MineTable.table.Find(x => x.playTime == minutes);
			if(table != null)
				result = table.immediateEndCost;

			return result;
		}
		/// <summary>
		/// Rebuilds every miner from the mine_info object, which is keyed by character sid.
		/// Remaining time is duration - (server now - s_time): duration 3000 started 1000 s ago
		/// leaves 2000, and negative results become 0. Entries are sorted by remaining time, so the
		/// one that finishes soonest gets index 0.
		/// </summary>
		void InitMiners(JObject jo)
		{
			mineAttribute.mastersRoot.RemoveAllChild();

			masters.Clear();
			foreach (var entry in jo) 
			{
				int minute = 0;
				int.TryParse(entry.Value["minute"].ToString(), out minute);
				int duration = getDuration(minute);
				DateTime complete_time = entry.Value["s_time"].ConvertToUTC();
				TimeSpan remainTime = TimeSpan.FromSeconds(duration) - (Singleton<NetworkManager>.Instance.ServerUtcNow - complete_time);

				int seconds = (int)remainTime.TotalSeconds;
				MinerState minerState = new MinerState();
				minerState.sid = int.Parse(entry.Key);
				minerState.remainSec = Mathf.Max(0, seconds);
				minerState.duration = duration;
				minerState.immediateEndCost = getImmediateEndCost(minute);
				masters.Add(minerState);
			}
			masters.Sort((MinerState x, MinerState y) => x.remainSec.CompareTo(y.remainSec));

			for (int i = 0; i < masters.Count; i++)
				masters[i].miner = AddMiner(i, masters[i]);

			// Cancelling first keeps repeated OnMineInfo replies from stacking several one-second
			// timers.
			CancelInvoke("UpdateMiners");
			InvokeRepeating("UpdateMiners", 0f, 1f);
		}
		/// <summary>
		/// Once a second, lowers every countdown and removes the miners that reach 0. These are
		/// gathered in a separate list first, so masters is not changed while it is being iterated.
		/// Removing a Miner also fires its callback, which enables the collect button.
		/// </summary>
		void UpdateMiners()
		{
			List<MinerState> removedMiners = new List<MinerState>();
			for (int i = 0; i < masters.Count; i++)
			{
				masters[i].remainSec = Mathf.Max(0, masters[i].remainSec - 1);
				if(masters[i].remainSec == 0)
					removedMiners.Add(masters[i]);
			}

			for (int i = 0; i < removedMiners.Count; i++)
			{
				masters.Remove(removedMiners[i]);
				removedMiners[i].miner.Remove();
			}

			if(mineAttribute.popups.detailPopup.isActiveAndEnabled)
				mineAttribute.popups.detailPopup.Refresh();

		}

		/// <summary>
		/// Places the miner part way along path according to elapsed time. With 5 waypoints and
		/// duration 3000, sectionDuration is 750. remainSec 2000 gives a start index of 4 -
		/// 2000/750 = 1.33, truncated to 1, and the first point moves (3000 - 750 - 2000)/750, one
		/// third of the way toward waypoint 2.
		/// </summary>
		Miner AddMiner(int index, MinerState minerState)
		{
			GameObject miner = NGUITools.AddChild(mineAttribute.mastersRoot.gameObject, mineAttribute.deployMasterPrefab);
			miner.transform.localScale = Vector3.one;
			miner.transform.localRotation = Quaternion.identity;
			miner.SetActive(true);
			miner.name = minerState.sid.ToString();

			Miner component = miner.GetComponent<Miner>();

			float sectionDuration = minerState.duration / (path.Count - 1); 
			int pathStartIndex = (int)((path.Count - 1) - (minerState.remainSec / sectionDuration));
			// A negative index means remainSec exceeds duration; an error is logged, and the miner
			// is left without motion or a click handler but is still returned.
			if(pathStartIndex < 0){
				Debug.LogError(string.Format("[mine] invalid remain time : {0}", minerState.remainSec));
			}
			else{
				pathStartIndex = Mathf.Clamp(pathStartIndex, 0, path.Count - 1);
				List<Vector3> localPath = path.GetRange(pathStartIndex, Mathf.Max(0, path.Count - pathStartIndex));
				if(localPath.Count == 0)
					localPath.Add(path.GetLast());
				if(localPath.Count > 1)
					localPath[0] = Vector3.Lerp(localPath[0], localPath[1], (minerState.duration - pathStartIndex * sectionDuration - minerState.remainSec)/sectionDuration);

				component.StartMining(minerState.sid, index, minerState.remainSec, localPath.ToArray(), delegate
				{
					isMineActivate = true;
					UpdateMineState();
				});
				EventDelegate.Set(component.attributes.button.onClick, OnMineInfoButton);
			}
			return component;
		}

		void UpdateInfo()
		{
			mineAttribute.enchantLabel.text = Singleton<DataManager>.Instance.accountInfo.mj_enchant.ToString("N0");
		}

		void UpdateMineState()
		{
			if(isMineActivate)
			{
				EventDelegate.Set(mineAttribute.mineButton.onClick, RequestResult);
				mineAttribute.mineButton.transform.SetChildActive("Off", false);
				mineAttribute.mineButton.transform.SetChildActive("On", true);
			}
			else
			{
				EventDelegate.Set(mineAttribute.mineButton.onClick, delegate()
				{
					EventManager.Send<ShowMessage>(new ShowMessage(Localization.Get("UI.Mine.NoMaster2"), MessageBox.Type.OK));
				});
				mineAttribute.mineButton.transform.SetChildActive("Off", true);
				mineAttribute.mineButton.transform.SetChildActive("On", false);
			}
		}

		/// <summary>
		/// Sending is allowed only while more masters are owned than there are miner objects under
		/// mastersRoot.
		/// </summary>
		void UpdateTowerState()
		{
			if(Singleton<DataManager>.Instance.masters.Count > mineAttribute.mastersRoot.childCount)
			{
				mineAttribute.towerButton.transform.SetChildActive("Off", false);
				mineAttribute.towerButton.transform.SetChildActive("On", true);
				EventDelegate.Set(mineAttribute.towerButton.onClick, delegate ()
				{
					EventManager.Send<Mine_HourChoiceOpen>();
				});
			}
			else
			{
				mineAttribute.towerButton.transform.SetChildActive("Off", true);
				mineAttribute.towerButton.transform.SetChildActive("On", false);
				EventDelegate.Set(mineAttribute.towerButton.onClick, delegate ()
				{
					EventManager.Send<ShowMessage>(new ShowMessage(Localization.Get("UI.Mine.NoMaster1"), MessageBox.Type.OK));
				});
			}
		}

		void clearNewCntInfoAfterRewardReceive()
		{
			if(Singleton<DataManager>.Instance.newcntInfo.new_mine > 0)
			{
				Singleton<DataManager>.Instance.AckNewCntInfo(AckNewCntInfoType.MINE, null);
			}
		}

		/// <summary>
		/// OnMineInfo runs first and may set isMineActivate from complete_char_sids, so the reset
		/// to false that follows is what leaves the button off once the rewards are shown.
		/// </summary>
		void RequestResult()
		{
			Action<JObject> nextAction = (JObject result) =>
			{
				OnMineInfo(result);
				mineAttribute.popups.rewardPopup.Show((JArray)result["complete_reward_info"]);
				isMineActivate = false;
				UpdateMineState();
				clearNewCntInfoAfterRewardReceive();
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetMineCompleteReward, nextAction);
		}
		#endregion

		/// <summary>
		/// Shared reply handler for every mine request. It stores mine_jewel_info in DataManager,
		/// rebuilds the miners from its mine_info string, then refreshes the label and both
		/// buttons. It can set isMineActivate but never clears it.
		/// </summary>
		void OnMineInfo(JObject result)
		{
			Singleton<DataManager>.Instance.SetMineJewelInfo (result ["mine_jewel_info"]);

			if(result["complete_char_sids"] != null)
			{
				JArray charSidJsonArray = (JArray)result["complete_char_sids"];
				if (charSidJsonArray.Count > 0)
					isMineActivate = true;
			}

			InitMiners(JObject.Parse (Singleton<DataManager>.Instance.mineJewelInfo.mine_info));
			UpdateInfo();
			UpdateTowerState();
			UpdateMineState();
		}

		void OnMineInfoButton()
		{
			mineAttribute.popups.detailPopup.Show(masters, OnCancelMiner, OnCashFinishMiner);
		}
		void OnCancelMiner(int sid)
		{
			Action<JObject> nextAction = (JObject result) =>
			{
				OnMineInfo(result);
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GiveupMineChar, nextAction, null, sid);
		}

		void OnCashFinishMiner(int sid)
		{
			Action<JObject> nextAction = (JObject result) =>
			{
				OnMineInfo(result);
				mineAttribute.popups.rewardPopup.Show((JArray)result["complete_reward_info"]);
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.QuickCompleteMineChar, nextAction, null, sid);
		}

		void OnUpdateMinJewelInfo(UpdateMineJewelInfo data){
			UpdateInfo ();
		}

		/// <summary>
		/// Sends every owned master whose sid is not already a key of mine_info as a base64-encoded
		/// JSON array, together with the chosen playTime. For example, owning 1, 2 and 3 with 2
		/// already mining sends [1,3]. The reply goes to OnMineInfo.
		/// </summary>
		void OnSendMasters(Mine_SendMasters e){
			List<int> usedMasters = new List<int>();
			JObject mine_info = JObject.Parse(Singleton<DataManager>.Instance.mineJewelInfo.mine_info);
			foreach (var entry in mine_info) 
			{
				usedMasters.Add(int.Parse(entry.Key));
			}
			List<int> masterListToSend = new List<int> ();
			Singleton<DataManager> .Instance.masters.ForEach (delegate(DC_CHAR x) {
				if(usedMasters.Exists(y => y == x.sid) == false)
					masterListToSend.Add(x.sid);
			});
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.SendCharToMine, OnMineInfo, null, Crypto.base64Encode(((JToken)JArray.FromObject(masterListToSend)).ToString()), e.playTime);
		}

		void OnMineJewelPopUpVisibleChanged (MineJewelPopUpVisibleChanged e) {
			if (e.visible) {
				SetMode (Mode.Jewel);
			} else {
				SetMode (Mode.Mine);
			}
		}

		/// <summary>
		/// While the help popup is open, Back closes it and suppresses the default go-back step.
		/// </summary>
		void OnUIHistoryManagerBeforeGoBack(UIHistoryManagerBeforeGoBack e)
		{	
			if (mineAttribute.popups.infoPopUp.activeSelf == true) {
				mineAttribute.popups.infoPopUp.SetActive (false);
				Singleton<DataManager> .Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
			}
		}
	}
}
