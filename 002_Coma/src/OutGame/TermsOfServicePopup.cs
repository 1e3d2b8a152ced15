/*
 * A terms-of-service consent popup. Show resets both consent toggles, keeps OK disabled until both
 * are checked, and wires the two view buttons to open the privacy and service-terms documents in a
 * web view. OK closes the popup and then runs the callback given to Show, while Cancel only closes
 * it.
 */
using System;
using System.Collections.Generic;
using Coma.Utility;

namespace Coma.OutGame
{
	public class TermsOfServicePopup : PopupBase
	{
		[Serializable]
		public struct Attributes
		{
			public UIButton okButton;

			public UIButton cancelButton;

			public UIToggle personalCheck;

			public UIButton showPersonalButton;

			public UIToggle agreementCheck;

			public UIButton showAgreementButton;
		}

		public TermsOfServicePopup.Attributes attributes;

		private System.Action callback;

		private List<string> personalInfo;

		private List<string> agreenment;

		protected override void Awake()
		{
			base.Awake();
            this.attributes.okButton.localizeButton("UI.Common.Ok", new object[0]);
            this.attributes.cancelButton.localizeButton("UI.Common.Cancel", new object[0]);
			// The OK and Cancel handlers are set once in Awake, while the handlers that depend on
			// each showing are set in Show.
			EventDelegate.Set(this.attributes.okButton.onClick, delegate
			{
				this.confirm();
			});
			EventDelegate.Set(this.attributes.cancelButton.onClick, delegate
			{
				this.Close();
			});
		}

		public void Show(System.Action callback)
		{
			base.Show(null);
			this.callback = callback;
			this.attributes.personalCheck.value = false;
			this.attributes.agreementCheck.value = false;
			// OK starts disabled, and UpdateCheckState enables it only when both toggles are on.
			// EventDelegate.Set replaces earlier handlers, so repeated Show calls do not stack
			// them.
			this.attributes.okButton.isEnabled = false;
			EventDelegate.Set(this.attributes.personalCheck.onChange, new EventDelegate.Callback(this.UpdateCheckState));
			EventDelegate.Set(this.attributes.agreementCheck.onChange, new EventDelegate.Callback(this.UpdateCheckState));
            EventDelegate.Set(this.attributes.showPersonalButton.onClick, delegate
            {
                // Both document addresses are built from the patch data root URL that the
                // publisher SDK supplies.
                string url = string.Format("{0}/doc/PrivacyPolicy.htm", PublisherSDK.Instance.PatchDataRootURL);
                SystemUtil.ShowWebView(Localization.Get("UI.Agree.PersonalTitle"), url);
            });
            EventDelegate.Set(this.attributes.showAgreementButton.onClick, delegate
            {
                string url = string.Format("{0}/doc/Agreement.htm", PublisherSDK.Instance.PatchDataRootURL);
                SystemUtil.ShowWebView(Localization.Get("UI.Agree.ServiceTermTitle"), url);
            });
		}

		private void UpdateCheckState()
		{
			this.attributes.okButton.isEnabled = (this.attributes.personalCheck.value && this.attributes.agreementCheck.value);
		}

		private void confirm()
		{
			// The popup is closed before the callback runs, so the callback sees it already
			// closed.
			base.Close();
			if (this.callback != null)
			{
				this.callback();
			}
		}
	}
}
