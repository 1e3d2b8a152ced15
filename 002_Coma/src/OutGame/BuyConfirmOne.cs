/*
 * Shows a purchase confirmation for one shop entry at a fixed quantity of one. Show looks up the
 * shop row, opens the popup, draws the price for a single unit and the localized description
 * naming the item. The yes button closes the popup and calls the stored callback with 1, while no
 * only closes it.
 */
using System;
using UnityEngine;

using Coma.Data;
using Coma.Utility;


namespace Coma.OutGame {
	public class BuyConfirmOne : PopupBase {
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
		#endregion

		protected override void Awake() {
			base.Awake();

			ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.Popup.Buy.Title");

			// yes/no 버튼
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Yes, "UI.Popup.Buy");
			EventDelegate.Set(uiElements.UIButton_Yes.onClick, () => confirm(true));
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_No, "UI.Common.Cancel");
			EventDelegate.Set(uiElements.UIButton_No.onClick, () => confirm(false));
		}

		private void reset() {
			callbackBuy = null;
			this.sid = 0;
		}

		public void Show(int sid, Action<int> callback) {
			// State is cleared before the lookup, so an unknown shop ID leaves no earlier callback
			// behind and the popup stays closed.
			reset();
			var shop = Shop.Get(sid);
			if (shop == null) {
				return;
			}
			this.sid = sid;
			base.Show(null);
			callbackBuy = callback;

			// 가격
			SBBUIUtil.setPrice(shop.priceID, 1, uiElements.UIGrid_Price);

			// 메시지
			ZENMETORTextUtil.localizeFunc(uiElements.UILabel_Description,
				()=> Localization.Format("UI.Popup.Buy.Description", Localization.Get(shop.name)));
		}

		private void confirm(bool yes) {
			// The popup is closed before the callback runs, and the callback is skipped when Show
			// received null.
			Close();

			if (yes) {
				if (callbackBuy != null) {
					callbackBuy(1);
				}
			}
		}
	}
}
