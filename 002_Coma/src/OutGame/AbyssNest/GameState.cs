/*
 * Enumerates the outcome states of an AbyssNest run, with None (0) as the default.
 */
namespace Coma.OutGame.AbyssNest
{
    using UnityEngine;
    using Coma.Data;

    public enum GameState
    {
        None = 0,
        OnGoing = 1,
        Fail = 2,
        Success = 3,
    }
}
