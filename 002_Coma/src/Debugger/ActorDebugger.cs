/*
 * Inspector toggles for per-actor debug categories; Set switches all nine on or off together.
 */
using UnityEngine;

namespace Coma.Debugger
{
	public class ActorDebugger : MonoBehaviour
	{
		public bool timer = false;
		public bool ability = false;
		public bool fsm = false;
		public bool logic = false;
		public bool phase = false;
		public bool action = false;
		public bool physics = false;
		public bool navigation = false;
		public bool temp = false;

		/// <summary>
		/// Assigns one value to every flag, including temp.
		/// </summary>
		public void Set( bool value )
		{
			timer = value;
			ability = value;
			fsm = value;
			logic = value;
			phase = value;
			action = value;
			physics = value;
			navigation = value;
			temp = value;
		}
	}
}
