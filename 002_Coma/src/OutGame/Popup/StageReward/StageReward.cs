/*
 * A star-reward popup for either a book or a chapter, opened by UI events. Start gives each slot a
 * fixed index and subscribes to the open and refresh events. ShowBook and ShowChapter pass the id
 * and the star total to every slot, then show the popup. Refresh events rebuild the popup only
 * when it is in the matching mode, so slot states update after a claim.
 */
using UnityEngine;

namespace Coma.OutGame.Popup.StageReward
{
	/// <summary>
	/// UI : 북챕터맵 진입 후 별보상 팝업
	/// </summary>
	public class StageReward : PopupBase
	{
		/// <summary>
		/// UI 요소 구조체
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("닫기 버튼")]
			public UIButton button_close;
			[Tooltip("보상 슬롯 (3개)")]
			public StageRewardSlot[] rewardSlotArray;
		}

		[Tooltip("프로그램에서 참조하는 UI 요소들")]
		public UIElements uiElements;

		int bookID;
		int chapterID;
		bool isBook = true; // false == chapter

		protected override void Start()
		{
			base.Start();

			// setIndex keeps only its first value, so each slot's index stays fixed.
			for (int i = 0, count = uiElements.rewardSlotArray.Length; i < count; i++)
				uiElements.rewardSlotArray[i].setIndex(i);

			EventDelegate.Set(uiElements.button_close.onClick, () =>
			{
				Close();
			});

			EventManager.Add<UILogicEvent.SelectBook_RewardOpen>(OnRewardOpenBook);
			EventManager.Add<UILogicEvent.SelectChapter_RewardOpen>(OnRewardOpenChapter);
			EventManager.Add<UILogicEvent.SelectBook_Refresh>(OnRefreshBook);
			EventManager.Add<UILogicEvent.SelectChapter_Refresh>(OnRefreshChapter);
		}

		void ShowBook(int bookID)
		{
			isBook = true;
			this.bookID = bookID;

			int start, end;
			// Only start goes to the slots as the star total.
			Data.SaveData.story.GetBookStars(bookID, out start, out end);

			// 리워드 슬롯들 각각에 필요한 정보를 넘겨준다.
			for (int i = 0, count = uiElements.rewardSlotArray.Length; i < count; i++)
				uiElements.rewardSlotArray[i].setBookID(bookID, start);


			Show(null);
		}

		void ShowChapter(int chapterID)
		{
			isBook = false;
			this.chapterID = chapterID;

			int gatinedStars = Data.DataManager.Instance.GetGaindedStarsInChapter(chapterID);

			// 리워드 슬롯들 각각에 필요한 정보를 넘겨준다.
			for (int i = 0, count = uiElements.rewardSlotArray.Length; i < count; i++)
				uiElements.rewardSlotArray[i].setChapterID(chapterID, gatinedStars);



			Show(null);
		}

		void OnRewardOpenBook(UILogicEvent.SelectBook_RewardOpen e)
		{
			ShowBook(e.bookID);
		}

		void OnRewardOpenChapter(UILogicEvent.SelectChapter_RewardOpen e)
		{
			ShowChapter(e.chapterID);
		}

		void OnRefreshBook(UILogicEvent.SelectBook_Refresh e)
		{
			// 챕터 열린 상태에서 도감의 별보상을 받으면 리프레시가 발생하는데, 이때 정보를 리프레시 해줘야 한다.
			if (isBook) ShowBook(bookID);
		}

		void OnRefreshChapter(UILogicEvent.SelectChapter_Refresh e)
		{
			// Rebuilds only if the last view shown was a chapter.
			if (!isBook) ShowChapter(chapterID);
		}
	}
}
