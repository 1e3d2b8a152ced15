/*
 * Declares OADUILogic, a class that has no members or behavior.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using UnityEngine;

namespace Coma.OutGame
{
    namespace OAD
    {
        public class OADUILogic
        {
        }
    }
}
