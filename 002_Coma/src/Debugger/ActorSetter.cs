using System;
using UnityEngine;


namespace Coma.Debugger
{
	/// <summary>
	/// 특정 이벤트 시에만 동작하도록 설정된 오브젝트를 Prefab화 시키는 역할.
	/// 툴에서 활성/비활성 체크를 하여 Prefab 생성한다.
	/// </summary>
	[Serializable]
	public class ActorSetter : MonoBehaviour
	{
		[Serializable]
		public class LoadPrefabs
		{
			[Serializable]
			public class Element
			{
				public enum Type
				{
					/// <summary>
					/// None = 0 is the value a new, unset element gets.
					/// </summary>
					None = 0,
					Awake,
					Start,
				}
				public Type type;
				public GameObject prefab = null;
			}

			public Element[] elements;
		}
		public LoadPrefabs loadPrefabs;
	}
}
