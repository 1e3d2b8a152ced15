/*
 * Runs the decision loop for a master-grade character as a set of coroutine states (Think,
 * Forward, Follow, Guard, Cover, Heal, Retreat, Avoid, Combat, None), each switched with Do and
 * each polling once per thinkCycle. Every state first checks whether automatic control applies and
 * whether health is low, then checks its own exit conditions and hands control back to Think or on
 * to another state. Play subscribes hit events and, in siege mode, picks one lane of objectives
 * for the character to attack and of towers for it to defend. FindObjective and FindHealer rank
 * candidates by navmesh reachability and path length. The hit handlers can override the current
 * state from outside the loop by retargeting or starting Cover or Avoid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coma.Game;
using Coma.Game.Event;
using UnityEngine;

namespace Coma.Game.AI
{
	public class MasterAI : CharacterAI
	{
		/// <summary>
		/// Tuning values read by the states below; the distances are flat (horizontal) distances,
		/// and several are measured to the target's edge by subtracting its radius.
		/// </summary>
		[Serializable]
		public class MasterAttributes
		{
			/// <summary>
			/// Fraction of owner.health below which CallNotHealthy starts healing, e.g. health 1000
			/// at 0.3 means life under 300.
			/// </summary>
			[Range (0.0f, 1.0f)]
			public float unhealthyLifeRate = 0.3f;

			/// <summary>
			/// Heal and Retreat keep running until life reaches this fraction of
			/// abilities.body.health, so with the default 1.0 they only stop at full life; the gap
			/// to unhealthyLifeRate keeps the character from bouncing in and out of healing.
			/// </summary>
			[Range (0.0f, 1.0f)]
			public float healthyLifeRate = 1.0f;

			public float followBeginDistance = 4.0f;
			/// <summary>
			/// Larger than followBeginDistance so that a fight is broken off to rejoin the leader
			/// only when the leader is further away.
			/// </summary>
			public float followBeginDistanceInCombat = 7.0f;
			public float followEndDistance = 2.0f;
			/// <summary>
			/// While following, enemies are searched for only once the leader's edge is within this
			/// distance.
			/// </summary>
			public float detectAllowDistanceInFollow = 4.0f;
			public float forwardBeginDistance = 2.0f;
			public float forwardEndDistance = 1.0f;
			public float guardBeginDelay = 1.0f;
			public float guardBeginDistance = 4.0f;
			public float guardEndDistance = 2.0f;
			public float coverEndDistance = 2.0f;
			public float avoidEndDistance = 8.0f;
			public float retreatBeginDistanceInRetreat = 2.0f;
			public bool avoidOnHitByTower = true;
			public bool retargetOnMasterHit = true;
			public bool retargetOnTowerHit = true;
		}

		/// <summary>
		/// Scoring record for one candidate; reachable and distance stay false and 0 when the owner
		/// has no nav agent.
		/// </summary>
		private class Objective
		{
			public Actor actor;
			public bool reachable;
			public float distance;
		}

		public MasterAttributes masterAttributes;
		/// <summary>
		/// Automatic control is off only when the owner is both focused and manual.
		/// </summary>
		protected bool think { get { return !owner.focused || !owner.manual; } }
		/// <summary>
		/// The character the field controller targets, or null if there is none or it is dead.
		/// </summary>
		protected Character leader { get { return (field.controller.target != null && field.controller.target.alive) ? field.controller.target : null; } }
		protected bool unhealthy { get { return owner.life < owner.health * masterAttributes.unhealthyLifeRate; } }
		/// <summary>
		/// Lane index picked at random in Play; it is reused to pick the defended lane from the
		/// opposing camp's objectives.
		/// </summary>
		private int line;
		private Stage.Objective objectives;
		private Stage.Objective protectives;

		#region - Events -

		protected override void Start ()
		{
			base.Start ();
		}

		/// <summary>
		/// Subscribes only the master-hit event of the owner's own camp, so OnMasterHit reacts to
		/// hits on masters of this character's side.
		/// </summary>
		public override Coroutine Play ()
		{
			var routine = base.Play ();
			if (masterAttributes.retargetOnMasterHit) {
				switch (owner.camp) {
				case Actor.Camp.Allies: EventManager.Add<ATeamMasterHit> (OnMasterHit); break;
				case Actor.Camp.Enemies: EventManager.Add<BTeamMasterHit> (OnMasterHit); break;
				}
			}
			if (masterAttributes.retargetOnTowerHit) {
				EventManager.Add<TowerHit> (OnTowerHit);
			}
			// Only siege mode supplies lane objectives; in other modes objectives and protectives
			// keep their default values and FindObjective falls back to scanning the field.
			var siege = mode as Stage.SiegeMode;
			if (siege != null) {
				var data = siege.GetObjectives(owner.camp);
				if (data != null && data.Length > 0) {
					line = UnityEngine.Random.Range(0, data.Length);
					objectives = data[line];
				}
				// Uses the same lane index on the other camp's objectives; if this camp had no
				// lanes, line stays 0, and if the opposing array is too short, protectives is left
				// unset.
				var protectiveData = siege.GetObjectives(owner.camp == Actor.Camp.Allies ? Actor.Camp.Enemies : Actor.Camp.Allies);
				if (protectiveData != null && line < protectiveData.Length) {
					protectives = protectiveData[line];
				}
			}
			return routine;
		}

		/// <summary>
		/// In Defense and both Pvp modes, masters are preferred: the first master-grade enemy
		/// within visible range is returned before the base search is consulted.
		/// </summary>
		protected override Character FindEnemy ()
		{
			if (mode.type == Stage.Type.Defense || mode.type == Stage.Type.Pvp1 || mode.type == Stage.Type.Pvp2) {
				var enemies = owner.FindTargets (Actor.Targets.Enemies, owner.abilities.detect.visible);
				foreach (var enemy in enemies) {
					if (enemy != null && enemy.grade == Actor.Grade.Master) {
						return enemy;
					}
				}
			}
			return base.FindEnemy ();
		}

		/// <summary>
		/// Returns the best candidate even when it is unreachable, unlike FindHealer; null only
		/// when no candidate exists.
		/// </summary>
		protected override Actor FindObjective ()
		{
			var candidates = new List<Objective> ();
			// With lane towers assigned, only hitable towers of that lane are considered and the
			// field is not scanned.
			if (objectives.towers != null) {
				for (int i = 0; i < objectives.towers.Length; i += 1) {
					var tower = objectives.towers[i];
					if (tower != null && tower.hitable) {
						candidates.Add(new Objective { actor = tower });
					}
				}
			} else {
				for (int i = 0; i < field.actors.Count; i += 1) {
					var actor = field.actors[i] as Character;
					if (actor != null && actor.flags.Has(Actor.Flags.Key) && actor.camp != owner.camp) {
						if (actor.hitable) {
							candidates.Add(new Objective { actor = actor });
						} else if (actor.grade == default(Actor.Grade)) {
							candidates.Add(new Objective { actor = actor });
						}
					}
				}
				for (int i = 0; i < field.items.Count; i += 1) {
					var item = field.items[i];
					if (item != null && item.flags.Has(Actor.Flags.Key)) {
						// Key items qualify if they can be taken and are neutral or own-camp, or
						// if they are walls.
						if (item.takable) {
							if (item.camp == Actor.Camp.Neutral || item.camp == owner.camp) {
								candidates.Add(new Objective { actor = item });
							}
						} else if (item is Wall) {
							candidates.Add(new Objective { actor = item });
						}
					}
				}
			}
			// Each path starts at the agent and ends at the candidate's position; distance adds up
			// the corner-to-corner segment lengths, beginning from the candidate's position.
			if (owner != null && owner.nav != null) {
				var path = new NavMeshPath ();
				for (int i = 0; i < candidates.Count; i += 1) {
					var candi = candidates[i];
					var from = candi.actor.position;
					owner.nav.CalculatePath (from, path);
					candi.reachable = path.status == NavMeshPathStatus.PathComplete;
					for (int j = 0; j < path.corners.Length; j += 1) {
						var to = path.corners[j];
						candi.distance += (to - from).magnitude;
						from = to;
					}
				}
			}
			// Order: reachable first, then Characters before other actors, then shorter path; e.g.
			// a reachable Character 10 units away beats a reachable item 3 units away.
			candidates.Sort (delegate(Objective a, Objective b) {
				if (a.reachable != b.reachable) {
					return a.reachable ? -1 : 1;
				}
				if (a.actor is Character != b.actor is Character) {
					return a.actor is Character ? -1 : 1;
				}
				if (a.distance != b.distance) {
					return a.distance < b.distance ? -1 : 1;
				}
				return 0;
			});
			return candidates.Count > 0 ? candidates[0].actor : null;
		}

		/// <summary>
		/// Collects heal items that can be taken and are neutral or own-camp. Potions count only
		/// within visible range, and HealthRecovery only in an OadStage whose useRecovery is set.
		/// The nearest reachable one is returned, or null if the best candidate is unreachable.
		/// </summary>
		private Actor FindHealer ()
		{
			var candidates = new List<Objective> ();
			for (int i = 0; i < field.items.Count; i += 1) {
				var item = field.items[i];
				if (item != null && item.itemAttributes.type == Item.ItemAttributes.Type.Heal && item.takable) {
					if (item.camp == Actor.Camp.Neutral || item.camp == owner.camp) {
						if (item is HealthPotion) {
							if (Vector3Extensions.FlatDistance(position, item.position) <= (float)owner.abilities.detect.visible) {
								candidates.Add(new Objective { actor = item });
							}
						} else if (item is HealthRecovery) {
							var oadStage = mode as OadStage;
							if (oadStage != null && oadStage.oadAttributes.useRecovery) {
								candidates.Add(new Objective { actor = item });
							}
						} else {
							candidates.Add(new Objective { actor = item });
						}
					}
				}
			}
			if (owner != null && owner.nav != null) {
				var path = new NavMeshPath ();
				for (int i = 0; i < candidates.Count; i += 1) {
					var candi = candidates[i];
					var from = candi.actor.position;
					owner.nav.CalculatePath (from, path);
					candi.reachable = path.status == NavMeshPathStatus.PathComplete;
					for (int j = 0; j < path.corners.Length; j += 1) {
						var to = path.corners[j];
						candi.distance += (to - from).magnitude;
						from = to;
					}
				}
			}
			candidates.Sort (delegate(Objective a, Objective b) {
				if (a.reachable != b.reachable) {
					return a.reachable ? -1 : 1;
				}
				if (a.distance != b.distance) {
					return a.distance < b.distance ? -1 : 1;
				}
				return 0;
			});
			return candidates.Count > 0 && candidates[0].reachable ? candidates[0].actor : null;
		}

		/// <summary>
		/// Gate at the top of every state: with automatic control off it parks the AI in None,
		/// which resumes Think once control returns.
		/// </summary>
		private bool CallThinking ()
		{
			if (think) {
				return true;
			} else {
				Do (None);
				return false;
			}
		}

		/// <summary>
		/// Allied and non-allied characters are governed by separate config switches;
		/// FindUsableHealSkill yields a negative index when no heal skill can be used.
		/// </summary>
		private bool UseHealSkill ()
		{
			int skill = -1;
			if (owner.camp == Actor.Camp.Allies && mode.config.master.logicUseHealSkill) {
				skill = owner.phases.FindUsableHealSkill ();
			}
			if (owner.camp != Actor.Camp.Allies && mode.config.master.antiLogicUseHealSkill) {
				skill = owner.phases.FindUsableHealSkill ();
			}
			if (skill >= 0) {
				owner.SelectSkill (skill);
				owner.DoSkill ();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true once it has acted on low health: a heal skill is cast, or a healer becomes
		/// the target and the state switches to Retreat for a HealthWell or to Heal for anything
		/// else.
		/// </summary>
		private bool CallNotHealthy ()
		{
			if (unhealthy) {
				if (UseHealSkill ()) {
					return true;
				}
				var healer = FindHealer ();
				if (healer != null) {
					if (healer is HealthWell) {
						target = healer;
						Do (Retreat);
						return true;
					} else {
						target = healer;
						Do (Heal);
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region - Brains -

		/// <summary>
		/// Each pass waits thinkDelay and then, after the checks, thinkCycle. Priorities: yield to
		/// manual control, skip while busy, heal, rejoin a distant leader, fight an enemy, then go
		/// for the objective depending on mode.
		/// </summary>
		protected override IEnumerator Think ()
		{
			while (owner.alive) {
				// Thinking
				yield return new WaitForSeconds (thinkDelay);
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else {
						// Leader-following is off in Defense, Pvp and Arena, and a character that
						// is itself the leader never follows.
						if (mode.type != Stage.Type.Defense && mode.type != Stage.Type.Pvp1 && mode.type != Stage.Type.Pvp2 && mode.type != Stage.Type.Arena && owner != leader && leader != null) {
							var distance = Vector3Extensions.FlatDistance(position, leader.position);
							if (distance >= masterAttributes.followBeginDistance) {
								target = leader;
								Do (Follow);
								yield break;
							}
						}
						var enemy = FindEnemy ();
						if (enemy != null) {
							target = enemy;
							Do (Combat);
							yield break;
						} else {
							var obj = FindObjective ();
							if (obj != null) {
								// In Defense the objective only triggers Guard, which returns to
								// the spawn point rather than moving to the objective.
								if (mode.type == Stage.Type.Defense) {
									var distance = Vector3Extensions.FlatDistance(position, owner.spawnPoint);
									if (distance >= masterAttributes.guardBeginDistance) {
										target = obj;
										Do (Guard);
										yield break;
									}
								} else if (mode.type == Stage.Type.Pvp1 || mode.type == Stage.Type.Pvp2) {
									var distance = Vector3Extensions.FlatDistance(position, obj.position);
									if (distance >= masterAttributes.forwardBeginDistance) {
										target = obj;
										Do (Forward);
										yield break;
									}
								} else if (owner == leader) {
									var distance = Vector3Extensions.FlatDistance(position, obj.position);
									if (obj is Item || distance >= masterAttributes.forwardBeginDistance) {
										target = obj;
										Do (Forward);
										yield break;
									}
								}
							} else if (mode.type == Stage.Type.Defense && playTime >= masterAttributes.guardBeginDelay) {
								Do (Guard);
								yield break;
							}
						}
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		/// <summary>
		/// Idle state used while control is manual; polls until think holds again.
		/// </summary>
		private IEnumerator None ()
		{
			while (owner.alive) {
				if (think) {
					Do (Think);
					yield break;
				} else {
					yield return new WaitForSeconds (thinkAttributes.thinkCycle);
				}
			}
		}

		/// <summary>
		/// Chases the target until its edge is within forwardEndDistance. An Item target is always
		/// chased, so Forward ends only when an enemy appears, health drops or target becomes null.
		/// </summary>
		private IEnumerator Forward ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else {
						var enemy = FindEnemy ();
						if (enemy != null) {
							target = enemy;
							Do (Combat);
							yield break;
						} else if (target != null) {
							var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
							if (target is Item || distance > masterAttributes.forwardEndDistance) {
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
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		/// <summary>
		/// Chases the leader until within followEndDistance of its edge, engaging enemies only once
		/// close enough to the leader.
		/// </summary>
		private IEnumerator Follow ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else if (target != null) {
						var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
						if (distance <= masterAttributes.detectAllowDistanceInFollow) {
							var enemy = FindEnemy ();
							if (enemy != null) {
								target = enemy;
								Do (Combat);
								yield break;
							}
						}
						if (distance > masterAttributes.followEndDistance) {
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
		/// Walks back to the spawn point until within guardEndDistance, breaking off to fight any
		/// enemy found.
		/// </summary>
		private IEnumerator Guard ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else {
						var enemy = FindEnemy ();
						if (enemy != null) {
							target = enemy;
							Do (Combat);
							yield break;
						} else {
							var distance = Vector3Extensions.FlatDistance(position, owner.spawnPoint);
							if (distance > masterAttributes.guardEndDistance) {
								owner.DoGo (owner.spawnPoint);
							} else {
								Do (Think);
								yield break;
							}
						}
					}
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		/// <summary>
		/// Closes in on the attacker set by a hit handler and then returns to Think, whose own
		/// enemy search starts the fight.
		/// </summary>
		private IEnumerator Cover ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else if (target != null) {
						var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
						if (distance > masterAttributes.coverEndDistance) {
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
		/// Stays active until life reaches healthyLifeRate of abilities.body.health. It prefers a
		/// heal skill, otherwise switches to a newly found healer if that healer is nearer than the
		/// current target's edge, and passes to Retreat if the target is a HealthWell.
		/// </summary>
		private IEnumerator Heal ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (owner.life < owner.abilities.body.health * masterAttributes.healthyLifeRate) {
						if (UseHealSkill ()) {
							// Nothing
						} else {
							var healer = FindHealer ();
							if (healer != null && healer != target) {
								if (target != null) {
									var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
									if (Vector3Extensions.FlatDistance(position, healer.position) < distance) {
										target = healer;
									}
								} else {
									target = healer;
								}
								if (target is HealthWell) {
									Do (Retreat);
									yield break;
								}
							}
							if (target != null) {
								var distance = Vector3Extensions.FlatDistance(position, target.position);
								// Keeps walking onto the item until within the owner's own radius,
								// so that the item can be picked up.
								if (distance > owner.radius) {
									owner.DoGo (target.position);
								}
							} else {
								Do (Think);
								yield break;
							}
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
		/// Heads back to the spawn point while health stays below healthyLifeRate, passing to Heal
		/// when a nearer healer that is not a HealthWell appears; the 0.2 threshold stops repeated
		/// move orders once the character is at the spawn point.
		/// </summary>
		private IEnumerator Retreat ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else if (owner.life < owner.abilities.body.health * masterAttributes.healthyLifeRate) {
					if (UseHealSkill ()) {
						// Nothing
					} else {
						var healer = FindHealer ();
						if (healer != null && healer != target) {
							if (target != null) {
								var distance = Vector3Extensions.FlatDistance(position, target.position);
								if (Vector3Extensions.FlatDistance(position, healer.position) < distance) {
									target = healer;
								}
							} else {
								target = healer;
							}
							if (!(target is HealthWell)) {
								Do (Heal);
								yield break;
							}
						}
						var distance2 = Vector3Extensions.FlatDistance(position, owner.spawnPoint);
						if (distance2 >= 0.2f) {
							owner.DoGo (owner.spawnPoint);
						}
					}
				} else {
					Do (Think);
					yield break;
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		/// <summary>
		/// Walks toward the spawn point until the target's edge is more than avoidEndDistance away,
		/// then returns to Think.
		/// </summary>
		private IEnumerator Avoid ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				if (owner.busy) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else if (target != null) {
						var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
						if (distance <= masterAttributes.avoidEndDistance) {
							owner.DoGo (owner.spawnPoint);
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
		/// Each cycle keeps the target or drops it once it is beyond detect.blind range, casts a
		/// skill or starts an attack when idle, and finds a new enemy or returns to Think when it
		/// has no target.
		/// </summary>
		private IEnumerator Combat ()
		{
			while (owner.alive) {
				if (!CallThinking ()) {
					yield break;
				}
				// Checks holding rather than busy, so that attacks can still be queued while an
				// action is in progress.
				if (owner.holding) {
					// Nothing
				} else {
					if (CallNotHealthy ()) {
						// Nothing
					} else {
						// Leader-following during combat applies only when the mode type has its
						// default value, and uses the larger followBeginDistanceInCombat.
						if (mode.type == default(Stage.Type) && owner != leader && leader != null) {
							var distance = Vector3Extensions.FlatDistance(position, leader.position);
							if (distance >= masterAttributes.followBeginDistanceInCombat) {
								target = leader;
								Do (Follow);
								yield break;
							}
						}
						if (target != null) {
							var distance = Vector3Extensions.FlatDistance(position, target.position) - target.radius;
							if (distance >= owner.abilities.detect.blind) {
								target = null;
							} else {
								// While an attack is running, the next attack is queued only if
								// the current one can be cancelled and nothing is queued yet.
								if (owner.acting || (action != null && owner.chasing)) {
									if (action.type == CharacterAction.Type.Attack && action.cancellable && nextAction == null) {
										owner.SelectNextAttack ();
									}
								} else {
									var skilled = false;
									var character = target as Character;
									// Skills are used only against Characters whose conditions do
									// not resist skills; otherwise, or when DecideSkill gives a
									// negative index, the first basic attack is used.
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
				}
				yield return new WaitForSeconds (thinkAttributes.thinkCycle);
			}
		}

		#endregion

		#region - Events -

		/// <summary>
		/// Reacts to a hit on a master of this camp; damage-over-time ticks and reflected damage
		/// are ignored.
		/// </summary>
		private void OnMasterHit (MasterHit data)
		{
			if (mode == null) {
				return;
			}
			if (data.power.flags.Has(Power.Flags.Tick) || data.power.flags.Has(Power.Flags.Reflect)) {
				return;
			}
			// A Defense master waiting idle within 1 unit of its spawn point covers against a
			// living enemy attacker.
			if (mode.type == Stage.Type.Defense && owner.idling) {
				var distance = Vector3Extensions.FlatDistance(position, owner.spawnPoint);
				if (distance <= 1.0f) {
					var enemy = data.sender.instance;
					if (enemy != null && enemy.camp != owner.camp && enemy.alive) {
						target = enemy;
						Do (Cover);
						return;
					}
				}
			}
			// In Pvp the handler does nothing while retreating. A tower hitting this master makes
			// it Avoid that tower. When another master is hit by a living enemy master within
			// visible range, only the target changes and the current state continues.
			if (mode.type == Stage.Type.Pvp1 || mode.type == Stage.Type.Pvp2) {
				if (!IsCommands (Retreat)) {
					if ((Master)data.target == owner) {
						var enemy = data.sender.instance;
						if (enemy != null && enemy is Tower && masterAttributes.avoidOnHitByTower) {
							target = (Character)data.sender;
							Do (Avoid);
							return;
						}
					} else {
						var enemy = data.sender.instance;
						if (enemy != null && enemy.grade == Actor.Grade.Master && enemy.alive) {
							var distance = Vector3Extensions.FlatDistance(position, enemy.position);
							if (distance <= owner.abilities.detect.visible) {
								target = enemy;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// In Defense any tower hit by a living enemy triggers Cover; in Pvp only hits on this
		/// character's protected lane towers do, and nothing happens while retreating.
		/// </summary>
		private void OnTowerHit (TowerHit data)
		{
			if (mode.type == Stage.Type.Defense || mode.type == Stage.Type.Pvp1 || mode.type == Stage.Type.Pvp2) {
				if (!IsCommands (Retreat)) {
					var enemy = data.sender.instance;
					var tower = data.target.instance;
					if (mode.type == Stage.Type.Pvp1 || mode.type == Stage.Type.Pvp2) {
						var isProtective = false;
						// In PvP only hits on this lane's protected towers draw the hero in.
						// protectives.towers may be unset, in which case no tower counts.
						for (int i = 0; protectives.towers != null && i < protectives.towers.Length; i += 1) {
							var obj = protectives.towers[i];
							if (obj != null && obj == tower) {
								isProtective = true;
								break;
							}
						}
						if (!isProtective) {
							return;
						}
					}
					if (enemy != null && enemy.camp != owner.camp && enemy.alive) {
						target = enemy;
						Do (Cover);
					}
				}
			}
		}

		#endregion
	}
}
