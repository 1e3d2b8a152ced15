/*
 * On start, loads the scene named "TestPlay" and ends the coroutine at once.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Test{
	public class TestPatch : MonoBehaviour {

        // Use this for initialization
        IEnumerator Start()
        {
            Application.LoadLevel("TestPlay");
            yield break;
        }
    }
}
