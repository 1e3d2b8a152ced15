/*
 * Shows a purchase confirmation for one shop entry, with a quantity that the plus and minus
 * buttons change. Show looks up the shop row, works out how many may still be bought, caches its
 * price rows and draws the count. changeCount clamps each step and redraws through
 * updateScreenByCount. The yes button closes the popup and hands the chosen count to the callback
 * given to Show; the no button only closes it. Awake wires the buttons once, and reset clears the
 * per-show state so nothing carries over between calls to Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Coma.Data;
using Coma.Utility;


namespace Coma.OutGame {
	public class BuyConfirmMany : PopupBase {
		#region attributes
		/**
		 * @brief UI 요소들
		 */
		[System.Serializable]
		public struct UIElements {
			/**
			 * @brief 텍스트 : 제목
			 */
			[Tooltip("텍스트 : 제목")]
			public UILabel UILabel_Title;
			/**
			 * @brief 텍스트 : 설명
			 */
			[Tooltip("텍스트 : 설명")]
			public UILabel UILabel_Description;
			/**
			 * @brief 텍스트 : 수량
			 */
			[Tooltip("텍스트 : 수량")]
			public UILabel UILabel_Count;
			/**
			 * @brief + 버튼
			 */
			[Tooltip("+ 버튼")]
			public UIButton UIButton_Plus;
			/**
			 * @brief - 버튼
			 */
			[Tooltip("- 버튼")]
			public UIButton UIButton_Minus;
			/**
			 * @brief 가격 UIGrid
			 */
			[Tooltip("가격 UIGrid")]
			public UIGrid UIGrid_Price;

			/**
			 * @brief 예 버튼
			 */
			[Tooltip("예 버튼")]
			public UIButton UIButton_Yes;
			/**
			 * @brief 아니오 버튼
			 */
			[Tooltip("아니오 버튼")]
			public UIButton UIButton_No;
		}
		/**
		 * @brief UI 요소들
		 */
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		#endregion

		#region member variables
		private Action<int> callbackBuy = null;
		private int sid = 0;
		
		private int count = 1;
		private int maxCount = 1;

		private List<PriceTableData> priceDataList = null;
		#endregion

		protected override void Awake() {
			base.Awake();

			ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.Popup.Buy.Title");

			// yes/no 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Yes, "UI.Popup.Buy");
			EventDelegate.Set(uiElements.UIButton_Yes.onClick, () => confirm(true));
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_No, "UI.Common.Cancel");
			EventDelegate.Set(uiElements.UIButton_No.onClick, () => confirm(false));

			EventDelegate.Set(uiElements.UIButton_Plus.onClick, () => changeCount(1));
			EventDelegate.Set(uiElements.UIButton_Minus.onClick, () => changeCount(-1));
		}

		private void reset() {
			callbackBuy = null;
			this.sid = 0;
			
			count = 1;
			maxCount = 1;

			priceDataList = null;
		}

		public void Show(int sid, Action<int> callback) {
			// State is cleared before the lookup, so a shop ID that is not found leaves no
			// callback from an earlier Show, and the popup is not opened.
			reset();
			var shop = Shop.Get(sid);
			if (shop == null) {
				return;
			}
			base.Show(null);
			this.sid = sid;
			callbackBuy = callback;

			// A purchaseCnt of zero or less leaves the limit at 1. Otherwise the limit is what
			// remains: purchaseCnt 5 with 2 bought gives maxCount 3 and count 1, and with 5 bought
			// both are 0.
			int totalMaxCount = 1;
			if (shop.purchaseCnt > 0) {
				int purchasedCount = SBBUIUtil.getGoodsPurchasedCount(shop);
				totalMaxCount = shop.purchaseCnt - purchasedCount;
			}
			maxCount = Math.Max(0, totalMaxCount);
			count = Math.Min(1, totalMaxCount);

			// 메시지
			ZENMETORTextUtil.localizeFunc(uiElements.UILabel_Description,
				()=> Localization.Format("UI.Popup.Buy.Description", Localization.Get(shop.name)));

			// 가격
			priceDataList = SBBUIUtil.getPriceData(shop.priceID);
			updateScreenByCount();
		}

		private void changeCount(int delta) {
			count += delta;
			// The lower bound is applied before the upper, so when maxCount is 0 the count ends at
			// 0 (0+1 becomes 1, then 0). From count 3 of 3, plus leaves it at 3, and the label
			// reads "3/3".
			if (count < 1) {
				count = 1;
			}
			if (count > maxCount) {
				count = maxCount;
			}
			updateScreenByCount();
		}
		private void updateScreenByCount() {
			SBBUIUtil.setPrice(priceDataList, count, uiElements.UIGrid_Price);
			uiElements.UILabel_Count.text = string.Format("{0}/{1}", count, maxCount);
		}

		private void confirm(bool yes) {
			Close();

			if (yes) {
				if (callbackBuy != null) {
					callbackBuy(count);
				}
			}
		}
	}
}
