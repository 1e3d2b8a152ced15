/*
 * Inspector toggles for allied and enemy debugging.
 */
using UnityEngine;

namespace Coma.Debugger
{
	public class GameDebugger : MonoBehaviour
	{
		public bool allies = false;
		public bool enemies = false;
	}
}
