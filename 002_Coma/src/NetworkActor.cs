using UnityEngine;

namespace Coma
{
	namespace Game
	{
		/* !!!
		 * 해당 파일에서 게임 로직과 관련된 코드를 변경하지 마세요.
		 * LanPlayer 또는 LanMonster와 같은 네트워크 플레이어 캐캑터를 생성하거나 처리할 때 사용됩니다.
		 */
		public class NetworkActor : MonoBehaviour
		{
			public virtual string id
			{
				get
				{
					return GetUniqueID();
				}
			}

			protected virtual NetworkActor GetOwner()
			{
				return null;
			}

			protected virtual void Awake()
			{
			}

			public bool GetNetworkOwnership()
			{
				//@note 네트워크 게임오브젝트 주인의 정확한 판단을 위해 이 코드를 넣음.
				if (Singleton<LanManager>.Instance.IsOfflinePlaying())
				{
					return true;
				}

				if (null == networkView)
				{
					// Without its own NetworkView, ownership comes from the owner object. With no
					// owner, or an owner that has no view, the local side counts as owner.
					if(null == GetOwner())
					{
						return true;
					}
					if(GetOwner().networkView == null)
					{
						return true;
					}
					return GetOwner().networkView.isMine;
				}

				return networkView.isMine;
			}

			protected bool NeedCallRPC()
			{
				if (Singleton<LanManager>.Instance.IsOfflinePlaying())
				{
					//@note 오프라인 게임에서 굳이 rpc가 필요할 때를 고려함.
					return false;
				}

				return networkView != null && networkView.isMine;
			}
			
			public string GetUniqueID()
			{
				// Before a view ID is assigned, the instance ID stands in as the identifier. It is
				// unique only in this process.
				if ((networkView == null) || (networkView.viewID == NetworkViewID.unassigned))
				{
					return gameObject.GetInstanceID().ToString();
				}

				return networkView.viewID.ToString();
			}
		}
	}
}
