/*
 * Holds an account's buffs and their purchase history as two lists.
 */
using System.Collections.Generic;

namespace CommonDataClass
{
	public class AccountBuffManager
	{
		public List<BuffInfo> buffInfoList = new List<BuffInfo>();							//버프리스트
		public List<BuffInfoBuyHistory> buffInfoBuyHistory = new List<BuffInfoBuyHistory>();
	}
}
