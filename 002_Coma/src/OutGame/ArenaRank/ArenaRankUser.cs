/*
 * One entry in the arena ranking list: the account summary, the rank shown for it, and whether it
 * can be challenged, fixed at construction.
 */
using UnityEngine;
using CommonDataClass;

namespace Coma.OutGame.ArenaRank {
	public class ArenaRankUser {
		public ArenaRankUser(DC_SIMPLE_ACCOUNT simpleAccount, long ranking, bool possibleToBattle) {
			this.simpleAccount = simpleAccount;
			this.ranking = ranking;
			this.possibleToBattle = possibleToBattle;
		}
		
		public DC_SIMPLE_ACCOUNT simpleAccount { get; private set; }
		public long ranking { get; private set; }
		public bool possibleToBattle { get; private set; }
	}
}
