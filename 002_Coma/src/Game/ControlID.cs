/*
 * Wraps a Unity object's instance ID for identity comparison; a null object converts to a null
 * ControlID, and Equals accepts either another ControlID or a Unity object.
 */
namespace Coma.Game {
	public class ControlID {
		public int id;

		ControlID(UnityEngine.Object target) {
			Set (target);
		}

		void Set (UnityEngine.Object target) {
			if (target != null) {
				this.id = target.GetInstanceID ();
			}
		}

		public bool Equals (ControlID target) {
			return target != null && this.id == target.id;
		}

		public bool Equals (object obj) {
			UnityEngine.Object e = obj as UnityEngine.Object;
			return e != null && this.id == e.GetInstanceID ();
		}

		public static implicit operator ControlID (UnityEngine.Object target) {
			return target != null ? new ControlID (target) : null;
		}
	}
}
