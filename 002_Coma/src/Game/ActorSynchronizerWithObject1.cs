/*
 * Makes an actor follow any assigned GameObject each frame in position, rotation and scale. Awake
 * takes the Actor on this object, replacing any inspector value, and when disableNavAgent is set
 * it turns off that actor's NavMeshAgent. Start records the offset from target in the target's
 * frame. Update closes the position gap with per-axis ratios, then copies rotation and local
 * scale, each part running only when its ratio vector is nonzero.
 */
using UnityEngine;


namespace Coma.Game
{
	public class ActorSynchronizerWithObject1 : MonoBehaviour
	{
		[System.Serializable]
		public class SyncAttributes
		{
			[Caption("로컬 위치 유지")]
			public bool positionKeep;
			
			[Caption("로컬 회전 유지")]
			public bool rotationKeep;

			[Caption("크기 위치 유지")]
			public bool scaleKeep;

			[Caption("위치 동기화 비율")]
			public Vector3 positionSync = Vector3.one;
			
			[Caption("회전 동기화 비율")]
			public Vector3 rotationSync = Vector3.one;
			
			[Caption("크기 동기화 비율")]
			public Vector3 scaleSync = Vector3.one;
			
			[Caption("내비게이션 비활성")]
			public bool disableNavAgent = true;
		}

		public Actor owner;
		public GameObject target;
		public SyncAttributes syncAttributes = new SyncAttributes();

		private Vector3 localPosition;
		private Quaternion localRotation;
		private Vector3 localScale;
		

		private void Awake()
		{
			owner = GetComponent<Actor>();

			if ( syncAttributes.disableNavAgent == true && owner != null )
			{
				NavMeshAgent navMeshAgent = owner.GetComponent<NavMeshAgent>();

				if ( navMeshAgent != null )
				{
					navMeshAgent.enabled = false;
				}
			}
		}

		private void Start()
		{
			if ( target != null )
			{
				localRotation = Quaternion.Inverse(target.transform.rotation) * transform.rotation;
				// Chosen so that (target rotation × localRotation) × localPosition rebuilds the
				// starting offset and turns with the target; nothing is recorded if target is null
				// at Start.
				localPosition = (Quaternion.Inverse(localRotation) * Quaternion.Inverse(target.transform.rotation)) * (transform.position - target.transform.position);
				localScale = target.transform.localScale;
			}
		}
	
		private void Update()
		{
			GameObject target = this.target;

			if ( target == null )
			{
				return;
			}

			// position
			if ( syncAttributes.positionSync.magnitude != 0.0f )
			{
				Vector3 position = target.transform.position;
				
				if ( syncAttributes.positionKeep == true )
				{
					position += (target.transform.rotation * localRotation) * localPosition;
				}
				
				Vector3 diff = position - transform.position;
				// With an x ratio of 0.5 and a 4 unit gap, the object moves 2 units this frame,
				// then 1 the next.
				diff.x *= syncAttributes.positionSync.x;
				diff.y *= syncAttributes.positionSync.y;
				diff.z *= syncAttributes.positionSync.z;
				
				if ( diff.magnitude != 0.0f )
				{
					transform.position += diff;
				}
			}
			

			// rotation
			if ( syncAttributes.rotationSync.magnitude != 0.0f )
			{
				Quaternion rotation = target.transform.rotation;

				if ( syncAttributes.rotationKeep == true )
				{
					rotation *= localRotation;
				}
				
				// The ratio is not used as a weight; the rotation is applied in full.
				transform.rotation = rotation;
			}
			

			// scale
			if ( syncAttributes.scaleSync.magnitude != 0.0f )
			{
				Vector3 scale = target.transform.localScale;
				
				if ( syncAttributes.scaleKeep == true )
				{
				}

				// The target's local scale is copied whole, whatever the ratio values.
				transform.localScale = scale;
			}
		}
	}

}
