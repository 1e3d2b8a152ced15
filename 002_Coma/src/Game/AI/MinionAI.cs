/*
 * Drives a minion through coroutine states: Think picks an enemy or the lane objective, Forward
 * advances on it, Combat fights, and Return walks back. On entry, Combat records where the fight
 * began; once the minion has been drawn returnBeginDistance away from that point, it returns there
 * or moves on to an objective that is close enough. The objectives field is set by other code.
 * OnMasterHit can retarget the minion onto an enemy master that has hit a master of its camp.
 */
using System;
using System.Collections;
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.AI
{
	public class MinionAI : CharacterAI
	{
		[Serializable]
		public class MinionAttributes
		{
			public float forwardBeginDistance = 2.0f;
			public float forwardEndDistance = 1.0f;
			public float returnBeginDistance = 8.0f;
			public float returnEndDistance = 0.1f;
			public bool retargetOnMasterHit = true;
		}

		/// <summary>
		/// Not serialized, so it holds whatever lane towers are assigned at run time and stays at
		/// its default until then.
		/// </summary>
		public MinionAttributes minionAttributes;
		[NonSerialized]
		public Stage.Objective objectives;
		/// <summary>
		/// Position where the current Combat state began; this is the anchor for the leash check.
		/// </summary>
		private Vector3 combatPosition;

		#region - Events -

		/// <summary>
		/// Without network ownership the base start-up is skipped entirely.
		/// </summary>
		protected override void Start ()
		{
			if (!owner.GetNetworkOwnership ()) {
				return;
			}
			base.Start ();
		}

		public override Coroutine Play ()
		{
			var routine = base.Play ();
			if (minionAttributes.retargetOnMasterHit) {
				switch (owner.camp) {
				case Actor.Camp.Allies: EventManager.Add<ATeamMasterHit> (OnMasterHit); break;
				case Actor.Camp.Enemies: EventManager.Add<BTeamMasterHit> (OnMasterHit); break;
				}
			}
			return routine;
		}

		/// <summary>
		/// Returns the first hitable tower of the lane in array order; with none, returns the first
		/// master-grade enemy at any range (float.MaxValue), otherwise null.
		/// </summary>
		protected override Actor FindObjective ()
		{
			if (objectives.towers != null) {
				for (int i = 0; i < objectives.towers.Length; i += 1) {
					var tower = objectives.towers[i];
					if (tower != null && tower.hitable) {
						return tower;
					}
				}
			}
			var vips = owner.FindTargets (Actor.Targets.Enemies, float.MaxValue);
			foreach (var vip in vips) {
				if (vip != null && vip.grade == Actor.Grade.Master) {
					return vip;
				}
			}
			return null;
		}

		#endregion

		#region - Brains -

		/// <summary>
		/// Each pass waits thinkDelay, then fights any enemy found or advances on an objective that
		/// is at least forwardBeginDistance away; otherwise it waits a thinkCycle and looks again.
		/// </summary>
		protected override IEnumerator Think ()
		{
			while (owner.alive) {
				// Thinking
				yield return new WaitForSeconds (thinkDelay);
				if (owner.busy) {
					// Nothing
				} else {
					var enemy = FindEnemy ();
					if (enemy != null) {
						target = enemy;
						Do (Combat);
						yield break;
					} else {
						var obj = FindObjective ();
						if (obj != null) {
							var distance = Vector3Extensions.FlatDistance(position, obj.position);
							if (distance >= minionAttributes.forwardBeginDistance) {
								target = obj;
								Do (Forward);
								yield break;
							}
						}
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		private IEnumerator Forward ()
		{
			while (owner.alive) {
				if (owner.busy) {
					// Nothing
				} else {
					var enemy = FindEnemy ();
					if (enemy != null) {
						target = enemy;
						Do (Combat);
						yield break;
					} else if (target != null) {
						var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
						// Unlike the master's Forward, items get no special case; the chase stops
						// once the target's edge is closer than forwardEndDistance.
						if (distance >= minionAttributes.forwardEndDistance) {
							owner.DoChase ();
						} else {
							Do (Think);
							yield break;
						}
					} else {
						Do (Think);
						yield break;
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		/// <summary>
		/// Walks to owner.destination, which Combat sets to its starting position, until within
		/// returnEndDistance.
		/// </summary>
		private IEnumerator Return ()
		{
			while (owner.alive) {
				if (owner.busy) {
					// Nothing
				} else {
					var distance = Vector3Extensions.FlatDistance(position, owner.destination);
					if (distance >= minionAttributes.returnEndDistance) {
						owner.DoGo (owner.destination);
					} else {
						Do (Think);
						yield break;
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		private IEnumerator Combat ()
		{
			combatPosition = position;
			while (owner.alive) {
				if (owner.holding) {
					// Nothing
				} else {
					// Leash check: e.g. a fight that began at (0,0) with the minion now at (9,0)
					// exceeds the default 8 and ends. The minion then goes Forward to an objective
					// within 8 units, otherwise Return.
					var distance = Vector3Extensions.FlatDistance(position, combatPosition);
					if (distance >= minionAttributes.returnBeginDistance) {
						owner.destination = combatPosition;
						var obj = FindObjective ();
						if (obj != null && Vector3Extensions.FlatDistance(position, obj.position) < minionAttributes.returnBeginDistance) {
							target = obj;
							Do (Forward);
							yield break;
						} else {
							Do (Return);
							yield break;
						}
					} else if (target != null) {
						distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
						if (distance >= owner.abilities.detect.blind) {
							target = null;
						} else {
							// While an attack is running, the next one is queued only if the
							// current attack can be cancelled and nothing is queued yet.
							if (owner.acting || (action != null && owner.chasing)) {
								if (action.type == CharacterAction.Type.Attack && action.cancellable && nextAction == null) {
									owner.SelectNextAttack ();
								}
							} else {
								var skilled = false;
								var character = target as Character;
								if (character != null && !character.conditions.regist.skill) {
									var skill = owner.DecideSkill ();
									if (skill >= 0) {
										owner.SelectSkill (skill);
										owner.DoSkill ();
										skilled = true;
									}
								}
								if (!skilled) {
									owner.SelectFirstAttack ();
									owner.DoAttack ();
								}
							}
						}
					} else {
						var enemy = FindEnemy ();
						if (enemy != null) {
							target = enemy;
						} else {
							Do (Think);
							yield break;
						}
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		#endregion

		#region - Events -

		/// <summary>
		/// Registered only for the owner's own camp. Ignores tick and reflected damage and
		/// retargets onto a living enemy master within visible range without changing the current
		/// state.
		/// </summary>
		private void OnMasterHit (MasterHit data)
		{
			if (data.power.flags.Has(Power.Flags.Tick) || data.power.flags.Has(Power.Flags.Reflect)) {
				return;
			}
			var enemy = data.sender.instance;
			if (enemy != null && enemy.grade == Actor.Grade.Master && enemy.alive) {
				var distance = Vector3Extensions.FlatDistance(position, enemy.position);
				if (distance <= owner.abilities.detect.visible) {
					target = enemy;
				}
			}
		}

		#endregion
	}
}
