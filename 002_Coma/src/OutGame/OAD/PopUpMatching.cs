/*
 * Keeps a cancelable popup open while the OAD matching manager searches for an opponent. An
 * OAD_StartMatching event opens the popup and starts matching. A no-target result schedules
 * tryMatchingAgain after rematchingDelay seconds, a found result closes the popup and sends
 * OAD_OpenMatchingResult, and an error just closes it. The beforeClose override cancels any
 * scheduled retry and stops the manager.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.OAD
{
	/// <summary>
	/// 전투 화면 : 매칭 및 매칭 중 팝업
	/// </summary>
	public class PopUpMatching : PopupBase
	{
		#region UI 요소들

		/// <summary>UI 요소들</summary>
		[UnityEngine.Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>UI 요소들</summary>
		[System.Serializable]
		public struct UIElements
		{
			[UnityEngine.Tooltip("텍스트 : 안내")]
			public UILabel UILabel_Info;

			[UnityEngine.Tooltip("버튼 : 취소")]
			public UIButton UIButton_Cancel;
		}

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// The number of seconds to wait before retrying after a no-target result. It is 2 until
		/// Start replaces it with the valueNum of GlobalValueTable row 4005.
		/// </summary>
		private float rematchingDelay = 2f;

		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<OAD_StartMatching>(e =>
			{
				startMatching(e.useCash);
			});

			EventManager.Add<OAD_MatchingResultReceived>(e =>
			{
				matchingResultReceived();
			});

			EventManager.Add<OAD_MatchingResultReceivedNoTarget>(e =>
			{
				matchingResultReceivedNoTarget();
			});

			EventManager.Add<OAD_MatchingResultError>(e =>
			{
				matchingResultError();
			});

			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			rematchingDelay = GlobalValueTable.Get(4005).valueNum;

			uiElements.UILabel_Info.localize("UI.OAD.Matching.Info");
			uiElements.UIButton_Cancel.localizeButton("UI.Common.Cancel");
			EventDelegate.Set(uiElements.UIButton_Cancel.onClick, () => { Close(); });
		}

		protected override void beforeClose()
		{
			stopMatching();
		}

		#endregion

		//----------------------------------------------------------------------
		#region INTERNAL

		private void startMatching(bool useCash)
		{
			Show();
			Singleton<DataManager>.Instance.oad.matchingManager.startMatching(useCash);
		}

		private void stopMatching()
		{
			// Invoke and CancelInvoke find tryMatchingAgain by its name string, so renaming that
			// method silently breaks both the retry and its cancellation.
			CancelInvoke("tryMatchingAgain");
			Singleton<DataManager>.Instance.oad.matchingManager.stopMatching();
		}

		private void matchingResultReceived()
		{
			Close();
			EventManager.Send(new OAD_OpenMatchingResult(), false);
		}

		private void matchingResultReceivedNoTarget()
		{
			Invoke("tryMatchingAgain", rematchingDelay);
		}

		private void tryMatchingAgain()
		{
			Singleton<DataManager>.Instance.oad.matchingManager.tryMatchingAgain();
		}

		private void matchingResultError()
		{
			Close();
		}

		#endregion
	}
}
