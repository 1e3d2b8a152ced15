/*
 * Makes an actor follow another actor each frame: the owner or the target of the Actor on the same
 * GameObject, chosen by reference. Start records the offset from that actor in its frame, and
 * Update moves toward it with per-axis weights and copies its rotation.
 */
using UnityEngine;


namespace Coma.Game
{
	public class ActorSynchronizer : MonoBehaviour
	{
		public enum Reference
		{
			Owner,
			Target
		}

		[System.Serializable]
		public struct SyncAttributes
		{
			public Reference reference;
			public Vector3 position;
			public Vector3 rotation;
		}

		[System.Serializable]
		public struct KeepAttributes
		{
			public bool localPosition;
			public bool localRotation;
		}

		[System.NonSerialized]
		public Actor owner;
		public SyncAttributes syncAttributes;
		public KeepAttributes keepAttributes;

		private Actor target
		{
			get
			{
				if ( owner != null )
				{
					return syncAttributes.reference == Reference.Owner ? owner.owner : owner.target;
				}

				return null;
			}
		}
		
		private Vector3 localPosition;
		private Quaternion localRotation;


		private void Awake()
		{
			owner = GetComponent<Actor>();
		}
		
		private void Start()
		{
			Actor target = this.target;

			if ( target != null )
			{
				localRotation = Quaternion.Inverse(target.rotation) * transform.rotation;
				// Stored so that (target rotation × localRotation) × localPosition in Update
				// rebuilds the starting offset and turns it as the target turns.
				localPosition = (Quaternion.Inverse(localRotation) * Quaternion.Inverse(target.rotation)) * (transform.position - target.position);
			}
		}

		private void Update()
		{
			Actor target = this.target;

			if ( target == null )
			{
				return;
			}
			
			if ( syncAttributes.position.magnitude != 0.0f )
			{
				Vector3 position = target.position;
				
				if ( keepAttributes.localPosition == true )
				{
					position += (target.rotation * localRotation) * localPosition;
				}
				
				Vector3 diff = position - transform.position;
				// Each axis weight scales the remaining gap: 1 snaps, 0 leaves that axis alone,
				// 0.5 closes half the gap per frame.
				diff.x *= syncAttributes.position.x;
				diff.y *= syncAttributes.position.y;
				diff.z *= syncAttributes.position.z;
				
				if ( diff.magnitude != 0.0f )
				{
					transform.position += diff;
				}
			}
			
			// Rotation components act only as a switch; when any is nonzero, the rotation is set
			// outright.
			if ( syncAttributes.rotation.magnitude != 0.0f )
			{
				Quaternion rotation = target.rotation;

				if ( keepAttributes.localRotation == true )
				{
					rotation *= localRotation;
				}
				
				transform.rotation = rotation;
			}
		}
	}

}
