/*
 * A health pickup that heals the taker through an ActorHeal event and then either hides itself
 * until a respawn or shuts down. takable follows the spawned flag. On Start, a potion belonging to
 * a camp other than the local player's swaps its body to the disabled model, while neutral potions
 * stay available.
 */
using UnityEngine;
using Coma.Game.Event;

namespace Coma.Game {
	public class HealthPotion : Item {
		public PotionAttributes potionAttributes;

		private bool spawned = true;

		public HealthPotion () { }

		public override bool takable { get { return spawned; } }

		protected override void Start () {
			base.Start ();

			// Without a Field instance, only neutral potions count as available.
			bool available = (camp == Camp.Neutral) || (Field.instance != null && Field.instance.localPlayerCamp == camp);
			if (!available) {
				ChangeBody (potionAttributes.spawnState.disabledModel, false);
			}

			this.PlayEffect (potionAttributes.spawnState.efxID);
			PlaySfx (potionAttributes.spawnState.sfxID);
		}

		protected override void OnTaken (Master master) {
			spawned = false;

			float amount = potionAttributes.takeState.healValue;

			// Example: BasisRate with healValue 0.5 and master.health 200 heals 100, while
			// ValueDirect with 10 heals 10.
			if (potionAttributes.takeState.healType == PotionAttributes.TakeStateAttributes.Type.BasisRate) {
				amount *= master.health;
			}

			// The heal is sent with no source actor.
			EventManager.Send (new ActorHeal (null, master, amount));

			this.PlayEffect (potionAttributes.takeState.efxID);
			PlaySfx (potionAttributes.takeState.sfxID);

			// A respawn time of zero or less means the potion is shut down instead of respawning.
			if (potionAttributes.respawnState.time > 0) {
				Invoke ("SpawnItem", potionAttributes.respawnState.time);
				// The body and colliders are hidden rather than destroyed so SpawnItem, invoked by
				// name, can restore them.
				body.SetActive (false);
				EnableColliders (false);
			}
			else {
				Shutdown ();
			}
		}

		void SpawnItem () {
			spawned = true;
			body.SetActive (true);
			EnableColliders (true);

			this.PlayEffect (potionAttributes.respawnState.efxID);
			PlaySfx (potionAttributes.respawnState.sfxID);
		}

		[System.Serializable]
		public class PotionAttributes {
			[Caption ("생성될 때")]
			public SpawnStateAttributes spawnState;
			[Caption ("사용됐을 때")]
			public TakeStateAttributes takeState;
			[Caption ("재생성될 때")]
			public RespawnStateAttributes respawnState;

			[System.Serializable]
			public class SpawnStateAttributes : StateAttributes {
				[Caption ("비활성 모델링", "플레이어가 사용할 수 없는 포션일 때, 대신 사용할 모델링.")]
				public GameObject disabledModel = default(GameObject);
			}
			[System.Serializable]
			public class TakeStateAttributes : StateAttributes {
				[Caption ("체력 회복방식", "체력이 회복될 방식.\n\nValueDirect: 지정된 회복량 만큼만 적용.\nBasisRate: 전체 체력 대비 지정된 비율로 적용.")]
				public Type healType = Type.BasisRate;
				[Caption ("체력 회복량", "체력이 회복될 양. 회복타입에 따라 단위가 다르다.\n\nValueDirect:\n  10: 10 회복.\n  50: 50 회복.\nBasisRate:\n  0.1: 10% 회복.\n  0.5: 절반 회복.\n  1: 전체 회복.")]
				public float healValue = 1;

				public enum Type {
					ValueDirect, BasisRate
				}
			}
			[System.Serializable]
			public class RespawnStateAttributes : StateAttributes {
				[Caption ("재생성 시간", "포션이 사용되고 나서 재생성 될 시간.\n\n0: 재생성 없음.\n5: 5초 후 재성성.")]
				public float time = default(float);
			}
		}
	}
}
