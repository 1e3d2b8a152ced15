/*
 * Pairs a mission table ID with its count; MissionListItem reads a negative count as a claim
 * state.
 */
using Coma.Data;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Mission
{
    public struct MissionData
    {
        public int id;
        public int count;

        public MissionData(int id, int count)
        {
            this.id = id;
            this.count = count;
        }
    }
}
