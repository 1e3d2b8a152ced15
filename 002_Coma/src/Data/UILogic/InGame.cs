/*
 * Holds in-game UI flags and values that clear resets to false, zero or null. The constructor
 * calls clear, so a new instance and a cleared one start the same.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.Data;

namespace Coma.Data.UILogic
{
    public class InGame : UILogic
    {
        public bool finished;
        public bool coreSplash;
        public bool resultEffectCompleted;
        public List<int> unlockedBookIDList;
        public int unexpectedMission;
        public bool allCompleted;
        public InGame()
        {
            clear();
        }

        public override void clear()
        {
            finished = false;
            coreSplash = false;
            resultEffectCompleted = false;
            unlockedBookIDList = null;
            unexpectedMission = 0;
            allCompleted = false;
        }
    }
}
