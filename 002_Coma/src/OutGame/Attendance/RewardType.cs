/*
 * Lists attendance reward kinds with explicit values from 1, so zero names none of them.
 */
namespace Coma.OutGame.Attendance
{
    using System;
    using UnityEngine;
    using SystemTime = System.DateTime;
    using Coma.Data;

    public enum RewardType
    {
        Month = 1,
        Continue = 2,
        Accumulation = 3,
        Charge = 4
    }
}
