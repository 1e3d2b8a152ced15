using CommonDataClass;
using Coma.Data;

namespace Coma.OutGame
{
	/// <summary>
	/// The master picked in SelectMasterPopup: the account's master and its table row.
	/// </summary>
	public class SelectMasterItemData
	{
		public DC_CHAR dcChar;
		public Master master;

		public SelectMasterItemData(DC_CHAR dcChar, Master master)
		{
			this.dcChar = dcChar;
			this.master = master;
		}
	}
}
