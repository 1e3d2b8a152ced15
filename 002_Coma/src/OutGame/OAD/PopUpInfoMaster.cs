/*
 * Shows master details when an OAD_OpenInfoMaster event arrives. show looks the ID up both in
 * DataManager's master list and through Master.Get, and closes the popup if either lookup misses.
 * Otherwise it opens the popup and has SelectMasterPopup.setMasterProps fill the detail root.
 * Start only localizes the title and the OK button and makes OK close the popup.
 */
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.OAD
{
	/// <summary>
	/// 전투 화면 : 마스터 정보 팝업
	/// </summary>
	public class PopUpInfoMaster : PopupBase
	{
		#region UI 요소들

		/// <summary>UI 요소들</summary>
		[UnityEngine.Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>UI 요소들</summary>
		[System.Serializable]
		public struct UIElements
		{
			[UnityEngine.Tooltip("텍스트 : 제목")]
			public UILabel UILabel_Title;

			[UnityEngine.Tooltip("버튼 : 확인")]
			public UIButton UIButton_OK;

			[UnityEngine.Tooltip("마스터 상세 정보 루트")]
			public UnityEngine.Transform Transform_MasterInfoRoot;
		}

		#endregion

		#region MonoBehaviour

		public override void Initialize(bool isAdditiveUI = false)
		{
			// The handler is registered here, before the popup is ever visible, so the first event
			// is what opens it.
			EventManager.Add<OAD_OpenInfoMaster>(e =>
			{
				show(e.masterID);
			});

			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			uiElements.UILabel_Title.localize("UI.MasterInfo.Overview");
			uiElements.UIButton_OK.localizeButton("UI.Common.Ok");
			EventDelegate.Set(uiElements.UIButton_OK.onClick, () => { Close(); });
		}

		#endregion

		#region INTERNAL

		private void show(int masterID)
		{
			var dcMaster = Singleton<DataManager>.Instance.masters.Find(x => x.sid == masterID);
			var master = Master.Get(masterID);
			if ((dcMaster == null) || (master == null))
			{
				Close();
				return;
			}

			Show();
			SelectMasterPopup.setMasterProps(uiElements.Transform_MasterInfoRoot, dcMaster, master);
		}

		#endregion
	}
}
