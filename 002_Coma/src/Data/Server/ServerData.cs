using System;
using System.Collections.Generic;
using CommonDataClass;

namespace Coma.Data.Server
{
    /// <summary>
    /// Rows of the game server's replies, named and shaped as the replies carry them (snake_case),
    /// plus the client's own reward entry.
    /// </summary>
    public class RewardData
    {
        public GameResourceType resourceType;
        public int resourceNum;
        public int itemAmount;
    }

    /// <summary>
    /// One entry of a reply's reward_drop_item list.
    /// </summary>
    public class RewardDropItem
    {
        public long item_uid;
        public int item_sid;
        public int item_amt;
    }

    /// <summary>
    /// A reply's clear_reward: what a finished stage gave, and the stage key that a continue
    /// request sends back.
    /// </summary>
    public class ClearReward
    {
        public int gameModeType;
        public int stage_id;
        public string stage_key;
        public List<RewardDropItem> reward_drop_item;
    }

    /// <summary>
    /// A master's level and experience after a reward, in a reply's char_list.
    /// </summary>
    public class CharGameResource
    {
        public int sid;
        public int lv;
        public int exp;
    }

    /// <summary>
    /// One difficulty of the abyss nest info: today's run state, the round reached and the six
    /// masters taken in.
    /// </summary>
    public class AbyssNestDifficultyInfo
    {
        public int state;
        public int cur_rnd;
        public DateTime utime;
        public int s1;
        public int s2;
        public int s3;
        public int vs1;
        public int vs2;
        public int vs3;
    }
}
