/*
 * Base container with overridable setup; Deinitialize reuses OnDestroy to remove it from
 * EventManager.
 */
using UnityEngine;

namespace Coma.OutGame {
	public class ZENMETORContainerBase : MonoBehaviour{
		public virtual void Initialize(bool isAdditiveUI = false) {}
		public virtual void Deinitialize() { OnDestroy (); }

		protected virtual void OnDestroy() { EventManager.Remove (this); }
	}
}
