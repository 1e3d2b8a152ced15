/*
 * Extends the stage result with arena team tallies. Index 0 of teamInfo is the Allies camp and
 * index 1 is any other camp. The constructor creates both entries, so UpdateKillScore can index
 * either one without a bounds check.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.Game;

namespace Coma.Data
{
    public class ArenaResultData : ResultData
    {
        public List<TeamScore> teamInfo = new List<TeamScore>();

        public float playTime;

        public UIStageResult uiStageResult;

        public ArenaResultData()
        {
            teamInfo.Add(new TeamScore());
            teamInfo.Add(new TeamScore());
        }

        /// <summary>
        /// Credits the kill to the sender only when it is a Master whose name matches an entry in
        /// its own team. The death goes to the target's entry by name. Team totals change even when
        /// no entry matches. Example: an Allies target dies, so teamInfo[0].totalDeath and
        /// teamInfo[1].totalKill each rise by 1, whatever the sender's camp.
        /// </summary>
        public void UpdateKillScore(Character sender, Character target)
        {
            int index = 0;
            MasterScore score;

            if (sender is Master)
            {
                index = (sender.camp == Actor.Camp.Allies) ? 0: 1;

                score = teamInfo[index].scores.Find(e => e.name.Equals(sender.name));

                if (score != null)
                {
                    score.kill++;
                }
            }

            index = (target.camp == Actor.Camp.Allies) ? 0 : 1;

            score = teamInfo[index].scores.Find(e => e.name.Equals(target.name));

            if (score != null)
            {
                score.death++;
            }

            teamInfo[index].totalDeath++;
            teamInfo[1 - index].totalKill++;
        }

        public class MasterScore
        {
            public string name;
            public int level;
            public int stars;
            public int kill;
            public int death;     
        }

        public class TeamScore
        {
            public int totalKill;
            public int totalDeath;
            public List<MasterScore> scores = new List<MasterScore>();
        }
    }
}
