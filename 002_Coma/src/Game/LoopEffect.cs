/*
 * Effect subclass that adds no behaviour beyond what Effect provides.
 */
using UnityEngine;

namespace Coma.Game
{
    public class LoopEffect : Effect
    {
        
    }
}
