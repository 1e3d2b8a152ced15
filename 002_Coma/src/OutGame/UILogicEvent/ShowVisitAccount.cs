using Newtonsoft.Json.Linq;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// Opens the visit pop-up with the account read from the server's reply.
	/// </summary>
	public struct ShowVisitAccount : EventData
	{
		public Data.DC_VISIT_ACCOUNT visit;

		public ShowVisitAccount(JObject visit)
		{
			this.visit = new Data.DC_VISIT_ACCOUNT(visit);
		}
	}
}
