/*
 * Collects a new nickname: input is limited to 20 characters and filtered through
 * UnicodeRange.Check on each change. Each enable clears the field and disables OK. OnChangeInput
 * enables OK only for a non-empty name that differs from the current one, and OK passes the text
 * to the confirm popup.
 */
namespace Coma.OutGame
{
	using Coma.Data;
	using Coma.UI;
	using Coma.Utility;

	public class NickNameChangePopup : PopupBase
	{
		public NickNameChangeConfirm nicknameChangeConfirm;
		public UIInput nicknameInput;
		public UIButton okButton;
		protected override void Start()
		{
			base.Start();
			this.nicknameInput.characterLimit = 20;
			EventDelegate.Add(this.nicknameInput.onChange, delegate
			{
				this.nicknameInput.value = UnicodeRange.Check(this.nicknameInput.value);
			});
		}
		protected override void OnEnable()
		{
			base.OnEnable();
			this.okButton.isEnabled = false;
			this.nicknameInput.value = string.Empty;
		}
		public void Open()
		{
			base.Show(null);
		}
		public void OnChangeInput()
		{
			bool isEmpty = this.nicknameInput.value.Length == 0;
			bool isSameName = this.nicknameInput.value == Singleton<DataManager>.Instance.accountInfo.n_name;
			this.okButton.isEnabled = !(isEmpty || isSameName);
		}
		public void OnClickCancel()
		{
			this.Close();
		}
		public void OnClickOK()
		{
			this.nicknameChangeConfirm.Open(this.nicknameInput.value);
		}
	}
}
