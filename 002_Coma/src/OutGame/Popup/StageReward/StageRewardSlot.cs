using UnityEngine;

namespace Coma.OutGame.Popup.StageReward
{
	/// <summary>
	/// 별보상 팝업의 보상 슬롯
	/// </summary>
	public class StageRewardSlot : MonoBehaviour
	{
		/// <summary>
		/// 슬롯의 UI 요소 구조체
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("별 개수")]
			public UILabel label_starCount;
			[Tooltip("보상 슬롯")]
			public Game.GUI.RewardSlot rewardSlot;
			[Tooltip("보상 받기 가능 표시")]
			public GameObject gameObject_canToReceiveReward;
			[Tooltip("보상 받기 버튼")]
			public UIButton button_getReward;
			[Tooltip("보상 받기 완료했을때 표시")]
			public GameObject gameObject_completed;
		}

		[Tooltip("프로그램에서 참조하는 UI 요소들")]
		public UIElements uiElements;

		// 현재 슬롯을 통해 어떤 챕터 정보를 보여주고 있는지 정보.
		int bookID;
		int chapterID;
		int index = -1;

		bool isBook = true; // false == chapter

		void Start()
		{
			EventDelegate.Add(uiElements.button_getReward.onClick, () =>
			{
				if (isBook) getBookReward();
				else getChapterReward();
			});
		}

		public void setIndex(int value)
		{
			// Index stays fixed after the first call; -1 means not yet assigned and matches no
			// reward tier.
			if (index != -1) return;

			index = value;
		}

		// 책 정보를 가져온다.
		public void setBookID(int bookID, int gainedStars)
		{
			isBook = true;
			this.bookID = bookID;

			// 보상 수령 여부 확인.
			bool compelete = Data.DataManager.Instance.IsReceivedBookCompleteReward(bookID, this.index);

			// 별 개수 정보를 가져온다. (BookTable에서)
			Data.BookTable bTable = Data.BookTable.Get(bookID);
			int rewardStars = 0;
			int rewardId = 0;

			// Index 0, 1 and 2 pick the first, second and third star tier; any other index leaves
			// the stars at 0, which keeps the button disabled.
			if (this.index == 0)
			{
				rewardStars = bTable.complete1Stars;
				rewardId = bTable.completeReward1ID;
			}
			else if (this.index == 1)
			{
				rewardStars = bTable.complete2Stars;
				rewardId = bTable.completeReward2ID;
			}
			else if (this.index == 2)
			{
				rewardStars = bTable.complete3Stars;
				rewardId = bTable.completeReward3ID;
			}

			uiElements.label_starCount.text = rewardStars.ToString();

			// 아이템 정보를 가져온다.
			Data.RewardTable rTable = Data.RewardTable.Get(rewardId);
			if (rTable == null)
				uiElements.rewardSlot.Reset();
			else
				uiElements.rewardSlot.SetReward((CommonDataClass.GameResourceType)rTable.reward01Type, rTable.reward01Num, 1);

			// 받았으면 Complete, 아니면 버튼만 활성한다.
			// 버튼은 보상 받을 수 있으면 이미지 다르게 보여줌, 그리고 Enabled가 true로 간다.
			// 별이 모자라면 이미지는 어둡게, Enabled는 false.
			bool enabled = gainedStars >= rewardStars && rewardStars > 0;

			uiElements.gameObject_completed.SetActive(compelete);
			uiElements.button_getReward.gameObject.SetActive(!compelete);
			uiElements.button_getReward.isEnabled = enabled;
			// The claimable marker shows only for an unclaimed tier whose star requirement is met.
			uiElements.gameObject_canToReceiveReward.SetActive(!compelete && enabled);
		}

		// 챕터 정보를 가져온다.
		public void setChapterID(int chapterID, int gainedStars)
		{
			isBook = false;
			this.chapterID = chapterID;

			// 보상 수령 여부 확인.
			bool compelete = Data.DataManager.Instance.IsReceivedChapterCompleteReward(chapterID, this.index);

			// 별 개수 정보를 가져온다. (ChapterTable에서)
			Data.ChapterTable cTable = Data.ChapterTable.Get(chapterID);
			int rewardStars = 0;
			int rewardId = 0;

			if (this.index == 0)
			{
				rewardStars = cTable.complete1Stars;
				rewardId = cTable.completeReward1ID;
			}
			else if (this.index == 1)
			{
				rewardStars = cTable.complete2Stars;
				rewardId = cTable.completeReward2ID;
			}
			else if (this.index == 2)
			{
				rewardStars = cTable.complete3Stars;
				rewardId = cTable.completeReward3ID;
			}

			uiElements.label_starCount.text = rewardStars.ToString();

			// 아이템 정보를 가져온다.
			Data.RewardTable rTable = Data.RewardTable.Get(rewardId);
			if (rTable == null)
				uiElements.rewardSlot.Reset();
			else
				uiElements.rewardSlot.SetReward((CommonDataClass.GameResourceType)rTable.reward01Type, rTable.reward01Num, 1);

			// 받았으면 Complete, 아니면 버튼만 활성한다.
			// 버튼은 보상 받을 수 있으면 이미지 다르게 보여줌, 그리고 Enabled가 true로 간다.
			// 별이 모자라면 이미지는 어둡게, Enabled는 false.
			bool enabled = gainedStars >= rewardStars && rewardStars > 0;

			uiElements.gameObject_completed.SetActive(compelete);
			uiElements.button_getReward.gameObject.SetActive(!compelete);
			uiElements.button_getReward.isEnabled = enabled;
			uiElements.gameObject_canToReceiveReward.SetActive(!compelete && enabled);
		}

		void getBookReward()
		{
			System.Action<Newtonsoft.Json.Linq.JObject> act = (result) =>
			{
				// The received flag is set locally inside the server callback, so it changes only
				// after a successful response.
				Data.DataManager.Instance.SetReceivedBookCompleteReward(bookID, index);
				Utility.SBBUIUtil.openItemAcquire(result, 0, 1);
				Data.DataManager.Instance.AcquireReward(result["reward_drop_item"] as Newtonsoft.Json.Linq.JArray);

				// The refresh event makes the open popup rebuild every slot with the new received
				// state.
				EventManager.Send(new UILogicEvent.SelectBook_Refresh());
			};
			// The server takes a 1-based tier number, so the 0-based slot index is sent plus one.
			Network.NetworkManager.Instance.Request(Network.CMMCMsgType.GetBookCompleteReward, act, null, this.bookID, index + 1);
		}

		void getChapterReward()
		{
			System.Action<Newtonsoft.Json.Linq.JObject> act = (result) =>
			{
				Data.DataManager.Instance.SetReceivedChapterCompleteReward(chapterID, index);
				Utility.SBBUIUtil.openItemAcquire(result, 0, 1);
				Data.DataManager.Instance.AcquireReward(result["reward_drop_item"] as Newtonsoft.Json.Linq.JArray);

				EventManager.Send(new UILogicEvent.SelectChapter_Refresh());
			};
			Network.NetworkManager.Instance.Request(Network.CMMCMsgType.GetChapterCompleteReward, act, null, this.chapterID, index + 1);
		}
	}
}
