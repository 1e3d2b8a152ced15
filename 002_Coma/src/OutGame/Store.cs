/*
 * Runs the store lobby scene. On start it asks the server for shop info, storing history and
 * ranking war data in DataManager and the purchase counts in a static field. It also plays the
 * greeting animation, wires the store-link buttons and opens a store popup directly when the scene
 * parameter names a tab. Every link button opens the same lazily created StorePopup with a
 * ShopType, and popup visibility events hide or show the link UI and refresh the free summon
 * alarm. A publisher payment success starts a coroutine that asks the server up to twenty times
 * whether the charge went through. Static helpers for the free gacha countdown are shared with
 * StoreItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CommonDataClass;

using Coma.Utility;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Network;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame
{
	public class Store : OutGameScene
	{
		[Serializable]
		public struct Attributes
		{
			public Animator animator;			// 캐릭터 애니메이션
			public Camera shopCamera;			// 상점 UI 전용 카메라 (3D 캐릭터와 선택용)
			public GameObject storeLink;		// 상점 링크 UI

			[Tooltip("상점 팝업 프리팹")]
			public GameObject storePopupPrefab;	// 상점 팝업 프리팹

			public ChargeVIPPopup vipPopup;		//뱀파이어의 기사 팝업

			public float clickDelay;			// 화면 클릭후 애니메이션이 재생되기까지의 딜레이
		}

		public Attributes attributes;

		/// <summary>
		/// Time.time of the last touch that started a character animation; OnClick compares against
		/// it so touches closer together than clickDelay are ignored.
		/// </summary>
		float lastClickTime = 0; // 마지막 클릭 시간

		// 상점 정보
		public static JObject shopInfo = null;

		// 상점 팝업
		private StorePopup storePopup = null;

		// Unity Events

		protected override void Awake()
		{
			base.Awake();
			// Registers the handlers for payment success and for store popup visibility, which
			// drive the charge check and the link UI toggling below.
			EventManager.Add<PublisherPaymentSuccess>(OnPublisherPaymentSuccess);
			EventManager.Add<StorePopUpVisibleChanged>(OnStorePopUpVisibleChanged);
			// Unregisters the ItemAcquire_Open handler, so this scene does not react to that
			// event.
			EventManager.Remove<UILogicEvent.ItemAcquire_Open>(OnItemAcquireOpen);
		}

		protected override void Start()
		{
			base.Start();

			EventManager.Send(new SetCurrentScene(this, "Lobby"));

			// 아이템 구매를 위해 NetworkManager 에서 보유하고 있는 상점 구매수 정보 업데이트
			NetworkManager.Instance.Request(CMMCMsgType.GetShopInfo, (result) =>
			{
				// The response callback stores the history, purchase counts and ranking war info
				// carried by the GetShopInfo reply.
				DataManager.Instance.SetHistoryInfo(result["history_info"]);
				shopInfo = (JObject)result["purchase_cnt"];
				DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
			});

			// 인사 애니메이션 처리
			attributes.animator.SetTrigger("greeting");

			// 상점 링크 UI 를 보여줌
			attributes.storeLink.SetActive(true);

			// 팝업이 열려 있을 경우 강제로 닫아주기
			attributes.vipPopup.Close();
			
			// Runs after storeLink is activated because GetComponentInChildren without
			// includeInactive skips inactive objects, so the UIGrid would not be found while the
			// link UI is hidden.
			SetStoreLink();

			// The tab parameter picks the first popup: "Cash" maps to ShopType.Peri, "VIP" to Vip,
			// "Gold" to Gold and "Summon" to Summon; any other name opens nothing.
			if (param != null && param.Contains("TabName"))
			{
				if(param.Get<string>("TabName").Equals("Cash"))
				{
					SetStore(ShopType.Peri);
				}
				else if(param.Get<string>("TabName").Equals("VIP"))
				{
					SetStore(ShopType.Vip);
				}
				else if (param.Get<string>("TabName").Equals("Gold"))
				{
					SetStore(ShopType.Gold);
				}
				else if (param.Get<string>("TabName").Equals("Summon"))
				{
					SetStore(ShopType.Summon);
				}
			}

			if (attributes.animator != null)
			{
				ResourceManager.UpdateShader(attributes.animator.gameObject);
			}
		}

		// Private Method

		/// <summary>
		/// 상점 링크 UI 버튼 설정
		/// </summary>
		private void SetStoreLink()
		{
			// Without a UIGrid under the link UI, no buttons are wired and the lock and alarm
			// checks are skipped.
			if (attributes.storeLink.GetComponentInChildren<UIGrid>() == null) return;

			Transform grid = attributes.storeLink.GetComponentInChildren<UIGrid>().transform;

			// Lock states are applied before the click handlers are attached, so a locked button
			// is disabled from the start.
			CheckContents(grid);
			// 뽑기
			grid.SetChildButtonOnClickHandler("Summon", () =>
			{
				SetStore(ShopType.Summon);
			});

			// 상점
			grid.SetChildButtonOnClickHandler("Peri", () =>
			{
				SetStore(ShopType.Peri);
			});

			// 유료
			grid.SetChildButtonOnClickHandler("Gold", () =>
			{
				SetStore(ShopType.Gold);
			});

			// 주간 VIP패스
			grid.SetChildButtonOnClickHandler("Vip", () =>
			{
				SetStore(ShopType.Vip);
			});

			// 블러드 스톤
			grid.SetChildButtonOnClickHandler("BloodStone", () =>
			{
				SetStore(ShopType.BloodStone);
			});

			// 랭킹 코인
			grid.SetChildButtonOnClickHandler("RankingCoin", () =>
			{
				SetStore(ShopType.RankingCoin);
			});

			// 현자의 돌
			grid.SetChildButtonOnClickHandler("MineJewel", () =>
			{
				SetStore(ShopType.MineJewel);
			});

			CheckFreeGachaAlarm();
		}

		/// <summary>
		/// BloodStone is gated by the ExtraGameMode row with modeType 6, and RankingCoin by the row
		/// with modeType 3 and subtype 4. Each button is enabled, with its Lock child hidden, only
		/// when the account level reaches minLevel and the row's clear stage is cleared. For
		/// example, with minLevel 20 an account at level 19 stays locked whatever its story
		/// progress.
		/// </summary>
		private void CheckContents( Transform parent)
		{
			// 개발 컨텐츠 체크
			List<ExtraGameMode> tables = ExtraGameMode.table;
			var modeData = tables.Find(e => e.modeType == 6 );
			if (DataManager.Instance.accountInfo.lv < modeData.minLevel
				|| !SaveData.story.IsStageClear(modeData.clearStageID))
			{
				parent.SetChildButtonEnabled("BloodStone", false);
				parent.SetChildActive("BloodStone/Lock", true);
			}
			else
			{
				parent.SetChildButtonEnabled("BloodStone", true);
				parent.SetChildActive("BloodStone/Lock", false);
			}

			modeData = tables.Find(e => e.modeType == 3 && e.gameModeSubType == 4);
			if (DataManager.Instance.accountInfo.lv < modeData.minLevel
				|| !SaveData.story.IsStageClear(modeData.clearStageID))
			{
				parent.SetChildButtonEnabled("RankingCoin", false);
				parent.SetChildActive("RankingCoin/Lock", true);
			}
			else
			{
				parent.SetChildButtonEnabled("RankingCoin", true);
				parent.SetChildActive("RankingCoin/Lock", false);
			}
		}

		/// <summary>
		/// 상점 링크 UI 를 선택
		/// </summary>
		/// <param name="type">상점 타입</param>
		private void SetStore(ShopType type)
		{
			// The popup is instantiated once under the current scene's object and then only
			// reshown with a new type.
			if (storePopup == null)
			{
				storePopup = NGUITools.AddChild(SceneBase.currentScene.gameObject, attributes.storePopupPrefab).GetComponent<StorePopup>();
			}
			storePopup.Show(type);
		}

		private void CheckFreeGachaAlarm()
		{
			Transform storeLinkGrid = attributes.storeLink.GetComponentInChildren<UIGrid>().transform;
			// The summon alarm lights when either free gacha, master or item, has a remaining time
			// of zero or less.
			bool hasAlarm = (GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID).TotalSeconds <= 0 || GetFreeGachaRemainTime(GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID).TotalSeconds <= 0) ? true : false;
			storeLinkGrid.SetChildActive("Summon/Alarm", hasAlarm);
		}

		/// <summary>
		/// 화면 클릭시 처리
		/// </summary>
		private void OnClick()
		{
			// Touches are ignored entirely while the scene is marked not clickable.
			if (!SceneBase.clickable)
			{
				return;
			}

			if (SBInput.IsTouchEnded())
			{
				Vector3 vScreenPos = SBInput.GetTouchPoint();
				// For example, with clickDelay 2 and the last accepted touch at 10.0 s, a touch at
				// 11.5 s is ignored and one at 12.0 s is accepted.
				if (Time.time - lastClickTime >= attributes.clickDelay)
				{
					RaycastHit hitInfo = new RaycastHit();
					bool bHit = Physics.Raycast(attributes.shopCamera.ScreenPointToRay(vScreenPos), out hitInfo);
					if (bHit && hitInfo.transform.gameObject)
					{
						// 상점 캐릭터
						Animator animator = hitInfo.transform.gameObject.GetComponent<Animator>();
						if (animator == attributes.animator)
						{
							// A new touch animation starts only from the idle state; the integer
							// Random.Range excludes its upper bound, so the trigger is touch1 or
							// touch2.
							if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
							{
								// NOTE: 애니메이션 처리 : Editor 에서 Bind 필요
								int i = UnityEngine.Random.Range(1, 3);
								animator.SetTrigger(string.Format("touch{0}", i));
								lastClickTime = Time.time;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes the saved gacha time plus SHOP_FREE_GACHA_INTERVAL_HOUR hours minus server UTC
		/// now, then subtracts the VIP level's gachaTimeDown seconds. For example, saved at 10:00
		/// with a 24 hour interval and now 08:00 the next day gives 2 h, and a gachaTimeDown of
		/// 3600 leaves 1 h. Other types, or a missing interval row, return 9999 hours, so the gacha
		/// never counts as free.
		/// </summary>
		public static TimeSpan GetFreeGachaRemainTime(GlobalValueType type)
		{
			TimeSpan time = new TimeSpan(9999, 0, 0); // 최댓값
			DateTime saveTime;
			if (type == GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID) { saveTime = DataManager.Instance.accountInfo.free_gtc_i_time; }
			else if (type == GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID) { saveTime = DataManager.Instance.accountInfo.free_gtc_m_time; }
			else { return time; }

			GlobalValueTable gTable = GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_INTERVAL_HOUR);
			VipTable cTable = VipTable.Get(DataManager.Instance.accountInfo.vip_lv);

			if (gTable != null)
			{
				time = saveTime.AddHours((int)gTable.valueNum) - NetworkManager.Instance.ServerUtcNow;

				if (cTable != null)
				{
					time = time.Subtract(TimeSpan.FromSeconds(cTable.gachaTimeDown));
				}
			}

			return time;
		}

		public static bool IsFreeItem(int sid)
		{
			// True when sid equals either configured free gacha shop id; the order of the two
			// lookups does not affect the result.
			var iSid = Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_MASTER_SHOPID).valueNum);
			var mSid = Convert.ToInt32(GlobalValueTable.Get((int)GlobalValueType.SHOP_FREE_GACHA_ITEM_SHOPID).valueNum);
			return (sid == mSid || sid == iSid);
		}

		#region Callback
		//============================================================
		// Callback
		//============================================================		
		private void OnPublisherPaymentSuccess(PublisherPaymentSuccess data)
		{
			// Shows the waiting indicator and schedules the first server check one second later.
			EventManager.Send(new SetWaiting(true));
			StartCoroutine(CheckCashChargeOrder(data.payID, 1, 1f));
		}

		/// <summary>
		/// Each call waits, then asks the server about payID. A "TRUE" reply completes the charge;
		/// any other reply starts a new coroutine with count + 1 and a 3 second wait. Counting from
		/// 1, at most 20 requests are made, about 58 seconds of waiting in total, before the
		/// failure message is shown and waiting is cleared.
		/// </summary>
		private IEnumerator CheckCashChargeOrder(string payID, int count, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			Action<JObject> OnSuccess = (result) =>
			{
				// 충전 완료
				if ((string)result["msg"] == "TRUE")
				{
					CompleteCashCharge();
				}
				else
				{
					if (count < 20)
					{
						StartCoroutine(CheckCashChargeOrder(payID, count + 1, 3f)); // 요거 확인 실패하면 3초 후 다시 호출
					}
					else
					{
						EventManager.Send(new SetWaiting(false));
						ShowMessage(Localization.Get("Error.ChargingFailure"));
					}
				}
			};

			NetworkManager.Instance.Request(CMMCMsgType.AccountCheckCashChargePayId, OnSuccess, null, new object[] { payID });
		}

		private void CompleteCashCharge()
		{
			EventManager.Send(new SetWaiting(false));
			EventManager.Send(new ShowMessage(Localization.Get("UI.Shop.InApp.Complete")));

			// After the charge, purchase history is reloaded from the server so later purchase
			// checks see the new purchase.
			NetworkManager.Instance.Request(CMMCMsgType.HistoryInfo, (result) =>
			{
				DataManager.Instance.SetHistoryInfo(result["history_info"]);
			});
		}

		//============================================================
		// StorePopUpVisibleChanged
		//============================================================
		private void OnStorePopUpVisibleChanged(StorePopUpVisibleChanged e)
		{
			if (e.visible)
			{
				attributes.storeLink.SetActive(false);
			}
			else
			{
				attributes.storeLink.SetActive(true);
				// The free summon alarm is recomputed when a popup closes, since a free gacha may
				// have been used inside it.
				CheckFreeGachaAlarm();
			}
		}
		#endregion
	}
}
