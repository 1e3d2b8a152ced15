/*
 * Ammo that follows its owner every frame, placed at the owner's position plus translate in world
 * axes and turned to the owner's rotation combined with the rotate angles, hitting on every frame;
 * the loop has no exit, so it runs until the coroutine is stopped elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game
{

    //! The ForceAmmo class
    ///
    /// @see Coma.Game.Ammo
    ///
    public class ForceAmmo : Ammo
    {
        [System.Serializable]
        public struct SyncOption
        {
            public Vector3 translate;
            public Vector3 rotate;
        }

        public ForceAmmo.SyncOption syncOption;

        protected override IEnumerator Execute()
        {
            while (true)
            {
                //Sync owner transform
                if (owner != null)
                {
                    base.transform.position = owner.position + this.syncOption.translate;
                    base.transform.rotation = owner.rotation * Quaternion.Euler(this.syncOption.rotate);
                }
                //Hitting behavior
                Hit();
                yield return 0f;
            }
        }
    }
}
