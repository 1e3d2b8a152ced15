using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Coma
{
	namespace Game
	{
		// =========================================================================
		// 캐릭터 액터 생성 요청.
		// 서버에서 받아온다.
		// =========================================================================
		[System.Serializable]
		public class CharacterOrder : ActorOrder
		{
			/// <summary>
			/// The prefab block is where this order's actor prefab and its spawn transform are
			/// kept, and it is created with each order so that neither is null.
			/// </summary>
			[System.Serializable]
			public class Prefab
			{
				public ActorPrefab			source;				// 액터 프리팹 컴포넌트.
				public ActorTransform		transform = new ActorTransform();		// 트랜스폼.
			}

			[System.Serializable]
			public class Properties
			{
				public Actor.Grade	grade;			// Actor Grade
				public int	level;					// 레벨.
				public int	group;					// 그룹.
				public int	stars;					// 성급.
				/// <summary>
				/// This names the unit creation logic. The Nexus copies the minion element's logic
				/// into its spawn request.
				/// </summary>
				public string logic;				// 유닛 생성 로직 명시.
			}

			// 필드에서 사용하는 동록된 정보.
			public	Prefab				prefab = new Prefab();		// 프리팹 정보.
			public	Properties			properties = new Properties();		// 소환 정보.
		}

	}
}
