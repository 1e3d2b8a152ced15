/*
 * Holds shared UI state; UIHistoryManager reads dialogVisible to decide whether to offer a
 * tutorial skip.
 */
using UnityEngine;
using Coma.Data;
using CommonDataClass;

namespace Coma.Data.UILogic
{
    public class Common : UILogic
    {
        public bool dialogVisible;

        public Common()
        {
            clear();
        }

        public override void clear()
        {
            dialogVisible = false;
        }
    }
}
