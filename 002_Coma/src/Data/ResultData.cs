/*
 * Holds the outcome of a finished stage for the result screen. It records the stage, mode and
 * result grade, plus before and after snapshots of account and master progress, mission outcomes
 * and rewards. IsStageComplete and GetStarCount both read only stageResult. The nested types are
 * plain holders that the caller fills in.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonDataClass;

namespace Coma.Data
{
    public class ResultData
    {
        public int stageID;
        public bool firstClear;
        public GameModeType gameModeType;
        public StageResultType stageResult;
        public AccountInfo accountInfo;
        public List<MasterInfo> masterInfos = new List<MasterInfo>();
        public List<MissionInfo> missionInfos = new List<MissionInfo>();
        public List<RewardInfo> rewardInfos = new List<RewardInfo>();
        public int oadScore = 0;
        public int unexpectedMission = 0;

        /// <summary>
        /// Only PERFECT and the three WIN grades count as complete. Every other StageResultType
        /// value, including a defeat, yields false.
        /// </summary>
        public bool IsStageComplete()
        {
            return (stageResult == StageResultType.PERFECT ||
                    stageResult == StageResultType.WIN_1STAR ||
                    stageResult == StageResultType.WIN_2STAR ||
                    stageResult == StageResultType.WIN_3STAR);
        }

        /// <summary>
        /// PERFECT and WIN_3STAR both give 3. Any grade not listed gives 0, which matches
        /// IsStageComplete returning false for those grades.
        /// </summary>
        public int GetStarCount()
        {
            switch (stageResult)
            {
                case StageResultType.PERFECT:
                    {
                        return 3;
                    }
                case StageResultType.WIN_1STAR:
                    {
                        return 1;
                    }
                case StageResultType.WIN_2STAR:
                    {
                        return 2;
                    }
                case StageResultType.WIN_3STAR:
                    {
                        return 3;
                    }
            }

            return 0;
        }

        /// <summary>
        /// Each Prev and Curr pair lets the result screen show the change from one value to the
        /// other. Money uses long, while level and exp use int.
        /// </summary>
        public struct AccountInfo
        {
            public string name;
            public int levelPrev;
            public int levelCurr;
            public int expPrev;
            public int expCurr;
            public long moneyPrev;
            public long moneyCurr;

            public AccountInfo(string name, int levelPrev, int levelCurr, int expPrev, int expCurr, long moneyPrev, long moneyCurr)
            {
                this.name = name;
                this.levelPrev = levelPrev;
                this.levelCurr = levelCurr;
                this.expPrev = expPrev;
                this.expCurr = expCurr;
                this.moneyPrev = moneyPrev;
                this.moneyCurr = moneyCurr;
            }
        }

        public struct MasterInfo
        {
            public int sid;
            public int levelPrev;
            public int levelCurr;
            public int expPrev;
            public int expCurr;

            public MasterInfo(int sid, int levelPrev, int levelCurr, int expPrev, int expCurr)
            {
                this.sid = sid;
                this.levelPrev = levelPrev;
                this.levelCurr = levelCurr;
                this.expPrev = expPrev;
                this.expCurr = expCurr;
            }
        }

        /// <summary>
        /// The title is produced by calling titleFunc, so the text is built when the caller invokes
        /// the delegate, not when the MissionInfo is created.
        /// </summary>
        public class MissionInfo
        {
            public System.Func<string> titleFunc;
            public bool complete;

            public MissionInfo(System.Func<string> titleFunc, bool complete)
            {
                this.titleFunc = titleFunc;
                this.complete = complete;
            }
        }

        public struct RewardInfo
        {
            public GameResourceType type;
            public int value;
            public int amount;

            /// <summary>
            /// amount defaults to 0 when the caller passes only type and value.
            /// </summary>
            public RewardInfo(GameResourceType type, int value, int amount = 0)
            {
                this.type = type;
                this.value = value;
                this.amount = amount;
            }
        }
    }
}
