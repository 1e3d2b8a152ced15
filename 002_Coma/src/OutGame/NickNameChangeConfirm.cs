/*
 * Confirms a nickname change. Open shows the old and new names and the cost: the global price
 * entry when nnfc is 0, otherwise 0. OK closes this popup and sends the new name base64-encoded.
 * On success, it stores the nickname the server returns, broadcasts an account update and closes
 * the input popup.
 */
namespace Coma.OutGame
{
	using Coma.Data;
	using Coma.Network;
	using Newtonsoft.Json.Linq;
	using System;

	public class NickNameChangeConfirm : PopupBase
	{
		public NickNameChangePopup nicknameChangePopup;
		public UILabel nicknamePrev;
		public UILabel nicknameNext;
		public UILabel changePrice;
		public void Open(string nickname)
		{
			this.nicknamePrev.text = Singleton<DataManager>.Instance.accountInfo.n_name;
			this.nicknameNext.text = nickname;
			if (Singleton<DataManager>.Instance.accountInfo.nnfc == 0)
			{
				int id = (int)GlobalValueTable.Get((int)CommonDataClass.GlobalValueType.ACCOUNT_NICKNAME_CHANGE_PRICEID).valueNum;
				PriceTable priceTable = PriceTable.Get(id);
				this.changePrice.text = priceTable.price01Num.ToString("N0");
			}
			else
			{
				this.changePrice.text = "0";
			}
			base.Show(null);
		}
		public void OnClickCancel()
		{
			this.Close();
		}
		public void OnClickOK()
		{
			this.Close();
			Action<JObject> success_func = delegate(JObject reqResult)
			{
				Singleton<DataManager>.Instance.accountInfo.n_name = reqResult["new_nickname"].ToString();
				EventManager.Send<Coma.OutGame.Event.UpdateAccountInfo>(new Coma.OutGame.Event.UpdateAccountInfo(false), false);
				this.nicknameChangePopup.Close();
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.ChangeAccountNickname, success_func, null, new object[]
			{
				Crypto.base64Encode(this.nicknameNext.text)
			});
		}
	}
}
