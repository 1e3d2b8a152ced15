/*
 * Holds an id string and a reference to another TestActor.
 */
using UnityEngine;

namespace Coma.Test
{
	public class TestActor : MonoBehaviour
	{
        public string id;

        public TestActor target;
	}
}
