/*
 * On Awake, instantiates the resource at the path in npc, if one is set, and moves it to x and z
 * zero while keeping its y; the resource must be a GameObject.
 */
using UnityEngine;
using Coma.Data;

namespace Coma.Test
{
	public class TestPlay : MonoBehaviour {

        public string npc;

        void Awake()
        {
            if (!string.IsNullOrEmpty(npc))
            {
                var prefab = Resources.Load(npc);
                if (prefab != null)
                {
                    var instance = Instantiate(prefab) as GameObject;
                    instance.transform.position = new Vector3(0, instance.transform.position.y, 0);
                }
            }
        }
    }
}
