/*
 * Keeps a networked object's position and rotation in step over Unity's legacy NetworkView, and
 * does nothing offline or without a view. The owning side writes its transform on each
 * serialization. Other sides read it, take their current transform as the start and the received
 * one as the end, and Update blends between them over a length estimated from how often updates
 * arrived in the last two seconds.
 */
using UnityEngine;
using System.Collections.Generic;



namespace Coma.Game
{
	public class ActorSync : MonoBehaviour
	{

		private float elapsedFromLastSynced = 0f;
		private List<float> recentRecvTimeList = new List<float>();
		private static float STATE_SYNC_EXPIRE_LIMIT = 2f;

		private Vector3 interpolatePosStart = Vector3.zero;
		private Vector3 interpolatePosEnd = Vector3.zero;
		private Quaternion interpolateRotStart = Quaternion.identity;
		private Quaternion interpolateRotEnd = Quaternion.identity;


		void Awake(){
		}
		

		public void Update(){
			if ( networkView == null || Singleton<LanManager>.Instance.IsOfflinePlaying() ){
				return;
			}

			bool is_mine = networkView.isMine;


			if ( ! is_mine ){
				elapsedFromLastSynced += Time.deltaTime;
				float interpolate_duration_per_sync = calcInterpolateDurationPerSync();
				// Lerp clamps its factor to 1, so once the estimated interval has passed the
				// object rests at the last received pose.
				transform.position = Vector3.Lerp(interpolatePosStart, interpolatePosEnd, elapsedFromLastSynced / interpolate_duration_per_sync);
				transform.rotation = Quaternion.Lerp(interpolateRotStart, interpolateRotEnd, elapsedFromLastSynced / interpolate_duration_per_sync);
			}

		}


		private void updateStateSyncTimeList(){
			float time = Time.realtimeSinceStartup;
			recentRecvTimeList.Add(time);
			// Times are appended in order, so expired ones sit at the front; removal stops at the
			// first fresh entry.
			while( 0 < recentRecvTimeList.Count ){
				if( recentRecvTimeList[0] < time - STATE_SYNC_EXPIRE_LIMIT ){
					recentRecvTimeList.RemoveAt(0);
				} else {
					break;
				}
			}
		}
		
		private float calcInterpolateDurationPerSync(){
			if( 2 > recentRecvTimeList.Count ) {
				return 1f/ UnityEngine.Network.sendRate; 
			} else {
				// n receipts in the window span n - 1 gaps, so 21 receipts in 2 seconds give 0.1
				// seconds per update; with fewer than two, the network send rate is used instead.
				return STATE_SYNC_EXPIRE_LIMIT / (recentRecvTimeList.Count - 1);
			}
		}


		private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info){
			Vector3 sync_position = Vector3.zero;
			Quaternion sync_rotation = Quaternion.identity;

			if( stream.isWriting ){
				sync_position = transform.position;
				stream.Serialize(ref sync_position);

				sync_rotation = transform.rotation;
				stream.Serialize(ref sync_rotation);
				
			} else {
				sync_position = Vector3.zero;
				stream.Serialize(ref sync_position);

				sync_rotation = Quaternion.identity;
				stream.Serialize(ref sync_rotation);

				// The blend restarts from where the object is now, not from the previous target.
				interpolatePosStart = transform.position;
				interpolatePosEnd = sync_position;
				interpolateRotStart = transform.rotation;
				interpolateRotEnd = sync_rotation;

				elapsedFromLastSynced = 0f;
				updateStateSyncTimeList();
			}

		}


	}

}
