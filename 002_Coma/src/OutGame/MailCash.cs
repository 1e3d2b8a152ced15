namespace Coma.OutGame
{
	using CommonDataClass;
	using Coma.Data;
	using Newtonsoft.Json.Linq;
	using System.Collections;

	public partial class Mail
	{
		/// <summary>
		/// A refundable purchase sent by mail: the items show as any mail's, then the VIP pop-up
		/// counts the accumulated spend up from the values before the mail was opened.
		/// </summary>
		private IEnumerator ProcessCashAcquire(int shopID, JObject result, long prevCash, int prevVIP, long prevAccm)
		{
			yield return base.StartCoroutine(this.ProcessAcquire(result));
			DC_ACCOUNT_INFO account = Singleton<DataManager>.Instance.accountInfo;
			this.vipPopup.Show(prevVIP, account.vip_lv, prevAccm, account.c_accm_money, result);
		}
	}
}
