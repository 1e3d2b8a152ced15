/*
 * Enumerates slot states from locked through before sending to after sending, split by cancel
 * status.
 */
namespace Coma.OutGame.WarriorPerform
{
    using UnityEngine;
    using Coma.Data;
    using Coma.Network;

    public enum WarriorPerformSlotStatus
    {
        None = 0,
        Locked = 1,
        BeforeSend = 2,
        AfterSendAndBeforeCancel = 3,
        AfterSendAndAfterCancel = 4,
    }
}
