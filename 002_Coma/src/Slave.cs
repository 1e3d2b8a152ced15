using System;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		// 슬레이브 개체.
		//
		// 공격력.
		// 체력.
		// 이동 속도.
		// 스킬 시간.
		//
		// 슬레이브는 마스터와 다르게 아이템, 스킬이 없습니다.
		// 또한 이익적용 : 공격력, 체력, 이동, 스킬 시간
		// 불이익 적용 : 없음.

		public class Slave : Character
		{
			[Serializable]
			public class SlaveAttributes
			{
				public	bool		hitAccept;				// 타격 받기 여부
			}

			public	SlaveAttributes	slaveAttributes;


			public override void Play()
			{
				base.Play();
				// This only ever turns hit acceptance off. When hitAccept is true, the base
				// setting stays as it is.
				if (slaveAttributes.hitAccept == false)
					hitAccept = false;
			}
		}
	}
}
