/*
 * Inspector toggles for core resource, timer and FSM debugging.
 */
using UnityEngine;

namespace Coma.Debugger
{
	/// <summary>
	/// Core
	/// </summary>
    public class CoreDebugger : MonoBehaviour
    {
		public bool resource = false;
		public bool timer = false;
		public bool fsm = false;
    }
}
