/*
 * Shows a stage result popup: clear stars, account and master experience bars, a gold count-up and
 * item rewards that fly into a fixed row of slots, with paging when rewards outnumber slots. Show
 * stores the result, drops money entries from the reward list, clears the previous content with
 * reset and SetData, and then starts each animation on its own delay from Attributes. PlayItem
 * works out the page count, and after the last item it calls showButtonArea, which fills in the
 * sweep button, turns on paging and allows closing. After that, prev/next page through the rewards
 * with showRewards. Initialize must run first, because every slot method uses rewardParent and
 * rewardChildCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.Popup.ResultSweep
{
	/// <summary>
	/// UI : 결과, 소탕
	/// </summary>
	public class ResultSweep : PopupBase
	{
		/// <summary>
		/// Timing and prefab settings set in the inspector; the Delay values are seconds counted
		/// from Show.
		/// </summary>
		[System.Serializable]
		public struct Attributes
		{
			public GameObject starPrefab;
			public float clearStarDelay;
			public float clearStarInterval;
			public float accountLevelDelay;
			public float masterLevelDelay;
			public float masterLevelInterval;
			public float moneyDelay;
			public float itemDelay;
			public float itemInterval;
			[Tooltip("아이템이 5건 초과일 때, 5건 표시 후 다음 아이템들을 표시하기 까지의 딜레이")]
			public float itemNextDelay;
			[Tooltip("아이템 5건이 표시된 후 사라지는 시간")]
			public float itemHideTime;
			[Tooltip("아이템 5건이 표시된 후 사라질때의 각 아이템의 시간 간격")]
			public float itemHideTimeGap;
			[Tooltip("아이템 5건이 사라질 X 위치값")]
			public float itemHidePositionX;
			public Transform rewardStart;
			public GameObject rewardPrefab;
		}

		/// <summary>
		/// Curves and durations for the reward slot appear tweens in PlayItem and the hide tweens
		/// in hideAllRewardSlots.
		/// </summary>
		[System.Serializable]
		public struct ItemAttributes
		{
			public AnimationCurve appearScale;
			public float scaleDuration;
			public AnimationCurve appearAlpha;
			public float alphaDuration;
			public AnimationCurve move;
			public float moveDuration;
			public AnimationCurve hide;
		}

		/// <summary>
		/// UI 요소 구조체
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("이전 보상 버튼")]
			public UIButton button_prev;
			[Tooltip("다음 보상 버튼")]
			public UIButton button_next;
			[Tooltip("소탕 버튼")]
			public UIButton button_sweep;
			[Tooltip("비활성화 상태 표시 : 소탕 버튼")]
			public GameObject GameObject_SweepDisabledSkin;
			[Tooltip("닫기 버튼")]
			public UIButton button_close;
		}

		/// <summary>
		/// Result shows the cost of one sweep; Result5X multiplies that cost by the maximum repeat
		/// count.
		/// </summary>
		public enum Type
		{
			Result,
			Result5X,
		}

		[Tooltip("프로그램에서 참조하는 UI 요소들")]
		public UIElements uiElements;

		public AudioClip bgmComplete;
		public float bgmDelay;
		public Attributes attributes;
		public ItemAttributes itemattributes;
		/// <summary>
		/// Kept after Show because the delayed animations read it later.
		/// </summary>
		Data.ResultData data;
		/// <summary>
		/// data.rewardInfos without GAME_MONEY entries; this is the list that gets paged into
		/// slots.
		/// </summary>
		private List<Data.ResultData.RewardInfo> rewardInfos;
		Type type;
		/// <summary>
		/// Zero-based page index; rewardPageCount is ceil(rewards / rewardChildCount) and
		/// rewardChildCount is the number of slot holders, so it is the slots per page.
		/// </summary>
		int rewardPageCurrent;
		int rewardPageCount;
		int rewardChildCount;
		private Transform rewardParent;
		private System.Action sweepCallback;

		public override void Initialize(bool isAdditiveUI)
		{
			base.Initialize(isAdditiveUI);
			// The prefab must have this path; the number of its children fixes how many rewards
			// fit on one page.
			rewardParent = transform.Find("InfoArea/Reward/Item");
			rewardChildCount = rewardParent.childCount;
		}

		protected override void Awake()
		{
			base.Awake();

			// UI 애니메이션이 timeScale 이 0일때 작동시키기 위해 ignoreTimeScale 옵션 변경
			var tweeners = this.transform.GetComponentsInChildren<UITweener>();
			for (int i=0;i<tweeners.Length; i++)
			{
				tweeners[i].ignoreTimeScale = true;
			}

			//---------------------------------------------------
			// 닫기 버튼
			EventDelegate.Add(uiElements.button_close.onClick, () =>
			{
				Close();
			});

			//---------------------------------------------------
			// 소탕 버튼
			EventDelegate.Add(uiElements.button_sweep.onClick, () =>
			{
				// Closes first, then runs the callback captured in Show; a null callback only
				// closes.
				Close();
				if (null != sweepCallback)
					sweepCallback();
			});

			//---------------------------------------------------
			// 리워드 이전 페이지
			EventDelegate.Add(uiElements.button_prev.onClick, () =>
			{
				// showRewards ignores an offset that would leave the page range, so extra clicks
				// at either end do nothing.
				showRewards(-1);
			});

			//---------------------------------------------------
			// 리워드 다음 페이지
			EventDelegate.Add(uiElements.button_next.onClick, () =>
			{
				showRewards(1);
			});

			EventManager.Add<Event.UpdateAccountInfo>(OnUpdateAccountInfo);
		}

		//---------------------------------------------------
		// 보상 화면 표시
		public void Show(Data.ResultData data, Type type = Type.Result, System.Action sweepCallback = null)
		{
			// Closing stays blocked until showButtonArea runs at the end of PlayItem.
			isPossibleToClose = false;
			this.type = type;
			this.data = data;
			this.sweepCallback = sweepCallback;

			// 돈이 빠진 리워드만 추린다. - 젬은 돈 위치에 가능하지만 아이템 리워드 쪽에 출력해야 한다.
			rewardInfos = this.data.rewardInfos.FindAll(x => x.type != CommonDataClass.GameResourceType.GAME_MONEY);

			base.Show(null);

			reset();
			SetData();
			transform.ReplayTweeners();
			// Invoke and WaitForSeconds run on scaled time, unlike the tweeners set in Awake; each
			// step has its own delay, so the order on screen follows the delay values, not the
			// call order.
			Invoke("PlayClearStar", attributes.clearStarDelay);
			Invoke("PlayAccountInfo", attributes.accountLevelDelay);
			Invoke("PlayMasterInfo", attributes.masterLevelDelay);
			// The string form passes the delay as the coroutine's only argument.
			StartCoroutine("PlayMoney", attributes.moneyDelay);
			StartCoroutine("PlayItem", attributes.itemDelay);

			// 성공했을 때
			if (data.IsStageComplete() && bgmComplete != null)
			{
				SoundManager.Instance.PlayBGM(bgmComplete, bgmDelay);
			}
		}

		//---------------------------------------------------
		// 하단 버튼 영역 처리
		void showButtonArea()
		{
			// 소탕 버튼
			UIButton uibutton = uiElements.button_sweep;

			if (type == Type.Result)
			{
				// Result: the label shows the action-point cost of a single sweep.
				var amount = OutGame.SelectChapter.SelectChapterGlobals.util.getSweepActionPoint();
				Utility.ZENMETORTextUtil.localize(uibutton.transform, "Label", "UI.Result.Button.CleanUpRetry");
				uibutton.transform.SetChildLabelText("count", amount.ToString());
				updateDisabledSkinOfButton(uiElements.GameObject_SweepDisabledSkin);
			}
			else if (type == Type.Result5X)
			{
				var actionPoint = OutGame.SelectChapter.SelectChapterGlobals.util.getSweepActionPoint();
				var repeatCount = OutGame.SelectChapter.SelectChapterGlobals.util.getSweepMaxRepeatCount();

				Utility.ZENMETORTextUtil.localize(uibutton.transform, "Label", "UI.Result.Button.CleanUpRetry5X", repeatCount);
				// For example, a cost of 6 with a repeat count of 5 shows 30.
				uibutton.transform.SetChildLabelText("count", (actionPoint * repeatCount).ToString());
				updateDisabledSkinOfButton(uiElements.GameObject_SweepDisabledSkin, repeatCount);
			}

			// Paging buttons appear only when there is more than one page.
			uiElements.button_prev.gameObject.SetActive(rewardPageCount > 1);
			uiElements.button_next.gameObject.SetActive(rewardPageCount > 1);

			updatePageButtons();

			transform.SetChildActive("ButtonArea");

			isPossibleToClose = true;
		}

		/// <summary>
		/// 소탕 영역의 disabled 처리
		/// </summary>
		void updateDisabledSkinOfButton(GameObject go, int sweepRepeatCount = 1)
		{
			// The disabled overlay is hidden only on Success; any other result shows it.
			var result = OutGame.SelectChapter.SelectChapterGlobals.util.checkStartOnly(false, sweepRepeatCount);

			if (result == OutGame.SelectChapter.SelectChapterGlobals.Util.CheckStartResult.Success)
			{
				go.SetActive(false);
			}
			else
			{
				go.SetActive(true);
			}
		}

		//---------------------------------------------------
		// 리워드 좌우 버튼 처리
		void showRewards(int offset)
		{
			int newPageCurrent = rewardPageCurrent + offset;
			// For example, with 3 pages, on page 2, an offset of +1 gives 3, which is out of
			// range, so nothing changes.
			if (newPageCurrent < 0 || newPageCurrent > (rewardPageCount-1))
			{
				return;
			}
			rewardPageCurrent = newPageCurrent;

			updatePageButtons();
			removeAllRewardSlots();

			// For example, with 5 slots per page, page 1 starts at reward 5; with 7 rewards only
			// slots 0 and 1 are filled and the rest stay empty.
			int start = rewardPageCurrent * rewardChildCount;
			var cnt = (null == rewardInfos) ? 0 : rewardInfos.Count;

			for (var i = 0; i < rewardChildCount; ++i)
			{
				if(start + i < cnt)
				{
					GameObject rewardSlot = createRewardSlot(i);
					// Paged slots appear in place at full size with no tween, unlike the fly-in in
					// PlayItem.
					rewardSlot.transform.localScale = Vector3.one;
					rewardSlot.transform.localPosition = Vector3.zero;
					rewardSlot.GetComponent<Game.GUI.RewardSlot>().SetReward(rewardInfos[start+i].type, rewardInfos[start+i].value, 1);
				}
			}
		}

		//---------------------------------------------------
		// 리워드 버튼 갱신
		void updatePageButtons()
		{
			// With a page count of 0 or 1, both buttons are disabled.
			uiElements.button_prev.isEnabled = rewardPageCurrent > 0;
			uiElements.button_next.isEnabled = rewardPageCurrent < rewardPageCount - 1;
		}

		//---------------------------------------------------
		// 초기화
		void reset()
		{
			// Hides the buttons until showButtonArea brings them back.
			transform.SetChildActive("ButtonArea", false);
		}

		//---------------------------------------------------
		// 데이터 표시
		void SetData()
		{
			//---------------------------------------------------
			// 스테이지 클리어 별
			var starArea = transform.Find("Win/Stars");
			// Removes star clones left by an earlier Show.
			for (int i = 0; i < starArea.childCount; ++i)
			{
				starArea.GetChild(i).RemoveAllChild();
			}

			//---------------------------------------------------
			// 계정 경험치
			var userInfo = transform.Find("InfoArea/UserInfo");
			userInfo.SetChildLabelText("UserName", data.accountInfo.name);
			userInfo.FindComponent<Game.GUI.ResultLevelExp>("LevelBar").SetAccountLevelExp(data.accountInfo.levelPrev, data.accountInfo.levelCurr, data.accountInfo.expPrev, data.accountInfo.expCurr);

			//---------------------------------------------------
			// 마스터 경험치
			var masterInfo = transform.Find("InfoArea/MasterInfo");
			for (int i = 0; i < masterInfo.childCount; ++i)
			{
				// Master rows past the data count are hidden; PlayMasterInfo skips them through
				// activeSelf.
				if (i < data.masterInfos.Count)
				{
					var master = masterInfo.GetChild(i);
					master.SetActive(true);
					master.SetChildLabelText("Level", data.masterInfos[i].levelPrev.ToString());
					master.FindComponent<Game.GUI.ResultLevelExp>("LevelBar").SetMasterLevelExp(data.masterInfos[i].sid, data.masterInfos[i].levelPrev, data.masterInfos[i].levelCurr, data.masterInfos[i].expPrev, data.masterInfos[i].expCurr);
				}
				else
				{
					masterInfo.GetChild(i).SetActive(false);
				}
			}

			//---------------------------------------------------
			// 리워드
			var reward = transform.Find("InfoArea/Reward");
			// PlayMoney counts up from this 0.
			reward.SetChildLabelText("Gold/Label", "0");

			removeAllRewardSlots();
		}

		//---------------------------------------------------
		// 보상 슬롯 제거
		void removeAllRewardSlots()
		{
			// Hides any open tooltip before its slot is destroyed.
			Utility.SBBUIUtil.hideToolTip();
			for (var i = 0; i < rewardChildCount; ++i)
			{
				rewardParent.GetChild(i).RemoveAllChild();
			}
		}

		//---------------------------------------------------
		// 보상 슬롯 숨기기
		float hideAllRewardSlots()
		{
			Utility.SBBUIUtil.hideToolTip();
			float currentTimeGap = 0;
			for (var i = 0; i < rewardChildCount; ++i)
			{
				// Only holders that have a slot animate; the slot is the holder's first child.
				if (rewardParent.GetChild(i).childCount > 0)
				{
					GameObject rewardSlot = rewardParent.GetChild(i).GetChild(0).gameObject;

					// Disabling the collider stops a fading slot from taking input.
					rewardSlot.GetComponent<BoxCollider>().enabled = false;

					var alt = TweenAlpha.Begin(rewardSlot, attributes.itemHideTime, 0);
					alt.delay = currentTimeGap;
					alt.animationCurve = itemattributes.hide;

					Vector3 startPos = Vector3.zero;
					startPos.x = attributes.itemHidePositionX;
					var twp = TweenPosition.Begin(rewardSlot, attributes.itemHideTime, startPos);
					twp.delay = currentTimeGap;
					twp.animationCurve = itemattributes.hide;

					// Staggers each slot's start by itemHideTimeGap.
					currentTimeGap += attributes.itemHideTimeGap;
				}
			}

			// For example, hideTime 0.3, gap 0.1 and 5 slots give currentTimeGap 0.5 and a return
			// of 0.8, while the last slot starts at 0.4 and ends at 0.7.
			return attributes.itemHideTime + currentTimeGap;
		}

		//---------------------------------------------------
		// 스테이지 클리어 별 획득 연출
		void PlayClearStar()
		{
			var stars = transform.Find("Win/Stars");
			// The star count is the enum value minus 3; results at 3 or below add no stars, and
			// the count is capped by the number of star holders.
			int starCount = (int)data.stageResult - 3;
			if (starCount > 0)
			{
				for (int i = 0; i < Mathf.Min(starCount, stars.childCount); ++i)
				{
					var star = stars.GetChild(i);
					GameObject starClone = NGUITools.AddChild(stars.GetChild(i).gameObject, attributes.starPrefab);
					starClone.transform.parent = star;
					starClone.transform.localScale = Vector3.one;
					starClone.transform.localPosition = Vector3.zero;

					// Star i waits interval*(i+1); for example, an interval of 0.2 gives 0.2, 0.4
					// and 0.6.
					starClone.transform.DelayTweeners(attributes.clearStarInterval * (i + 1));
					starClone.transform.ReplayTweeners();
				}
			}
		}

		//---------------------------------------------------
		// 계정 레벨 경험치 획득 연출
		void PlayAccountInfo()
		{
			var userInfo = transform.Find("InfoArea/UserInfo");
			userInfo.FindComponent<Game.GUI.ResultLevelExp>("LevelBar").Play();
		}

		//---------------------------------------------------
		// 마스터 레벨 경험치 획득 연출
		void PlayMasterInfo()
		{
			var masterInfo = transform.Find("InfoArea/MasterInfo");
			for (int i = 0; i < masterInfo.childCount; ++i)
			{
				var master = masterInfo.GetChild(i);
				if (master.gameObject.activeSelf)
				{
					// Staggered by child index times masterLevelInterval.
					master.FindComponent<Game.GUI.ResultLevelExp>("LevelBar").Play(attributes.masterLevelInterval * i);
				}
			}
		}

		//---------------------------------------------------
		// 골드 획득 연출
		IEnumerator PlayMoney(float delay)
		{
			// 골드 초기화
			UILabel label = transform.FindComponent<UILabel>("InfoArea/Reward/Gold/Label");
			label.text = "0";

			yield return new WaitForSeconds(delay);

			// 돈 연출
			int start = 0;
			// The gain is truncated to int and clamped at 0, so a loss shows 0.
			int end = Mathf.Max((int)(data.accountInfo.moneyCurr - data.accountInfo.moneyPrev), 0);
			if (start < end)
			{
				int increase = 1;
				while (start < end)
				{
					start += increase;
					// The step doubles every frame, so the shown values are 1, 3, 7, 15 and so on,
					// clamped to end; for example, an end of 10 shows 1, 3, 7, 10 over four
					// frames.
					increase += increase;
					if (start > end)
					{
						start = end;
					}
					label.text = start.ToString("N0");
					yield return new WaitForEndOfFrame();
				}
			}

			yield return 0;
		}

		//---------------------------------------------------
		// 아이템 획득 연출
		IEnumerator PlayItem(float delay)
		{
			// Zero pages keeps paging off if the account update event calls showButtonArea before
			// the rewards are counted.
			rewardPageCount = 0;
			rewardPageCurrent = 0;

			yield return new WaitForSeconds(delay);

			Data.DataExtensions.CalcCombatPower(Data.DataManager.Instance.accountInfo);

			// 연출이 없거나 보상이 없으면 종료한다.
			if (attributes.rewardPrefab == null || null == rewardInfos || rewardInfos.Count == 0)
			{
				// With no prefab or no rewards, the buttons appear right after the delay.
				showButtonArea();
				yield break;
			}

			int actualIndex = 0;
			int dataCount = rewardInfos.Count;
			// For example, 7 rewards and 5 slots give 2 pages; current is set to the last page,
			// because the animation ends on it.
			rewardPageCount = (int)Mathf.Ceil((float)dataCount / rewardChildCount);
			rewardPageCurrent = Mathf.Max(0, rewardPageCount - 1);

			for (int i = 0; i < dataCount; ++i)
			{
				actualIndex = i % rewardChildCount;

				// At each page boundary, waits, fades out the current page, destroys it and starts
				// again at slot 0.
				if (i > 0 && actualIndex == 0)
				{
					yield return new WaitForSeconds(attributes.itemNextDelay);

					yield return new WaitForSeconds(hideAllRewardSlots());
					removeAllRewardSlots();
				}

				GameObject rewardSlot = createRewardSlot(actualIndex);
				// Starts invisible at rewardStart's world position; scale tweens from 3 to 1 and
				// alpha from 0 to 1, then the slot moves to its holder's local origin.
				rewardSlot.transform.localScale = Vector3.zero;
				rewardSlot.transform.position = attributes.rewardStart.position;

				var alt = TweenAlpha.Begin(rewardSlot, itemattributes.alphaDuration, 1);
				alt.from = 0;
				alt.delay = 0;
				alt.animationCurve = itemattributes.appearAlpha;

				var tws = TweenScale.Begin(rewardSlot, itemattributes.scaleDuration, Vector3.one);
				tws.from = new Vector3(3, 3);
				tws.delay = 0;
				tws.animationCurve = itemattributes.appearScale;

				var twp = TweenPosition.Begin(rewardSlot, itemattributes.moveDuration, Vector3.zero);
				// The move starts only after the longer of the scale and alpha tweens.
				twp.delay = Mathf.Max(tws.duration, alt.duration);
				twp.animationCurve = itemattributes.move;
				rewardSlot.GetComponent<Game.GUI.RewardSlot>().SetReward(rewardInfos[i].type, rewardInfos[i].value, 1);

				if (i < dataCount - 1)
				{
					// Items in the middle wait only itemInterval, so their tweens overlap.
					yield return new WaitForSeconds(attributes.itemInterval);
				}
				else
				{
					// 마지막 슬롯의 경우 연출 종료까지 기다려준다. 
					yield return new WaitForSeconds(Mathf.Max(tws.duration, alt.duration) + itemattributes.moveDuration);
				}
			}

			// Runs after the last slot has finished moving.
			showButtonArea();
		}

		//---------------------------------------------------
		// 보상 슬롯 생성
		GameObject createRewardSlot(int index)
		{
			// The index must be below rewardChildCount.
			Transform item = rewardParent.GetChild(index);
			GameObject rewardSlot = NGUITools.AddChild(item.gameObject, attributes.rewardPrefab);
			return rewardSlot;
		}

		//---------------------------------------------------
		// 클라이언트에 보유한 계정 정보가 갱신되었을 때 처리한다.
		void OnUpdateAccountInfo(Event.UpdateAccountInfo e)
		{
			if (gameObject.activeSelf)
			{
				// Refreshes the sweep cost and the disabled overlay after account changes; this
				// also shows ButtonArea and allows closing.
				showButtonArea();
			}
		}
	}
}
