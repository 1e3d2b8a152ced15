/*
 * Runs a short-lived attack object from an order. On Start it runs the subclass's Execute
 * coroutine through Do, and it destroys itself when that coroutine finishes. Subclasses call Hit
 * or Heal with a range. Those methods pick targets and filter them by the order's hit rules: max
 * count, once-only and re-hit interval, with a record kept per target in hitteds. Each accepted
 * hit or heal goes to OnTargetHitted or OnTargetHealed, which sends an ActorHit or ActorHeal
 * event. Owner death, an action cancel, reaching the hit limit or a matching RemoveAmmo event can
 * end it early. OnDestroy then plays the destroy effect and sound.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

namespace Coma.Game
{
	/// <summary>
	/// Each subclass supplies Execute, the coroutine that decides when and where hits happen. The
	/// object lives only as long as that coroutine unless a cancel rule destroys it first.
	/// </summary>
	public abstract class Ammo : Actor
	{
		////////////////////////////////////////////////////////////////
		[System.Serializable]
		public class AmmoAttributes
		{
			/// <summary>
			/// Effect names passed as they are to PlayEffect: create in Start, hit after each
			/// accepted hit or heal, destroy in OnDestroy.
			/// </summary>
			[System.Serializable]
			public class Effects
			{
				public string create;
				public string hit;
				public string destroy;
			}

			/// <summary>
			/// Sound names passed as they are to PlaySfx at the same three moments as the effects.
			/// </summary>
			[System.Serializable]
			public class Sounds
			{
				public string create;
				public string hit;
				public string destroy;
			}

			public AmmoAttributes.Effects effects;
			public AmmoAttributes.Sounds sounds;
		}

		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		public delegate IEnumerator Commands();

		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		public AmmoAttributes ammoAttributes;											// UnityEditor

		/// <summary>
		/// Not serialized, so it has to be assigned at runtime. While it is null, Hit(ActorRange),
		/// Heal and every cancel rule do nothing.
		/// </summary>
		[System.NonSerialized] public AmmoOrder order;									// 명령
		/// <summary>
		/// Base strength. Each hit or heal sends power times order.power.scale, e.g. 40 with scale
		/// 1.5 gives 60.
		/// </summary>
		[System.NonSerialized] public float power;
		/// <summary>
		/// Copied onto every Power built in Hit(Character) and Heal(Character).
		/// </summary>
		[System.NonSerialized] public Power.Flags powerFlags;

		/// <summary>
		/// Created on the first accepted hit or heal. Hit and Heal share it, so a heal on a target
		/// also restarts that target's re-hit timer.
		/// </summary>
		protected Hitteds hitteds;														// 타격으로 피격된 액터들
		/// <summary>
		/// Counts accepted hits and heals over all targets. It is compared with order.hit.maxCount,
		/// where 0 means no limit.
		/// </summary>
		protected int hitCount = 0;														// 타격 횟수
		/// <summary>
		/// The wrapper Do is running, kept so that the next Do call can stop it first.
		/// </summary>
		protected Enumerator logic;														// 코루틴 키
		/// <summary>
		/// Resolved on the first hit or heal from order.statuses and then reused for every later
		/// event.
		/// </summary>
		protected StatusOrder[] statusOrders;
		/// <summary>
		/// Filled in Start from the base owner. It is null when that owner is not a Character, and
		/// then no status names are resolved.
		/// </summary>
		protected Character owner;														// 공격하는 액터

		////////////////////////////////////////////////////////////////
		protected Ammo()
		{
		}

		////////////////////////////////////////////////////////////////
		public AmmoAttributes attributes										{ get { return this.ammoAttributes; } }
		/// <summary>
		/// True while an order exists and the limit isn't reached, e.g. maxCount 3 with hitCount 2
		/// is true and with hitCount 3 is false.
		/// </summary>
		private bool attackable													{ get { return order != null && (order.hit.maxCount == 0 || hitCount < order.hit.maxCount); } }


		////////////////////////////////////////////////////////////////
		protected override void Awake()
		{
			// Subscribing in Awake lets a RemoveAmmo event sent before Start still reach this
			// object.
			base.Awake();

			EventManager.Add<Event.RemoveAmmo>(OnRemoveAmmoEvent);
		}

		////////////////////////////////////////////////////////////////
		protected override void Start()
		{
			base.Start();

			// Narrows the base owner to Character and stores it in this class's own field of the
			// same name.
			this.owner = base.owner as Character;

			// Play waits for Execute and then destroys the object; the create effect and sound
			// start in the same frame.
			this.StartCoroutine(this.Play());

			this.PlayEffect(this.attributes.effects.create);
			this.PlaySfx(this.attributes.sounds.create);
		}

		////////////////////////////////////////////////////////////////
		protected virtual Coroutine Do(Ammo.Commands commands)
		{
			// Any running logic is stopped even when commands is null, so Do(null) just stops it
			// and returns null.
			Coroutine coroutine = null;
			if (this.logic != null)
				this.logic.Stop();
			if (commands != null)
			{
				// Wraps the new commands and sets OnResume as the wrapper's callback before it
				// starts.
				this.logic = new Enumerator(commands());
				this.logic.onResume = OnResume;
				coroutine = this.StartCoroutine(this.logic);
			}
			return coroutine;
		}

		////////////////////////////////////////////////////////////////
		protected IEnumerator Play()
		{
			// Waits for the Execute coroutine to finish, then destroys the object, which runs
			// OnDestroy.
			yield return this.Do(this.Execute);

			GameObject.Destroy(this.gameObject);
		}

		////////////////////////////////////////////////////////////////
		protected abstract IEnumerator Execute();

		////////////////////////////////////////////////////////////////
		protected virtual void DoCancel()
		{
			// The default cancel destroys the object at once, which also ends the Play and logic
			// coroutines.
			GameObject.Destroy(this.gameObject);
		}

		////////////////////////////////////////////////////////////////
		protected override void UpdateReadyState(FsmStatus status)
		{
		}

		////////////////////////////////////////////////////////////////
		protected override void UpdatePlayState(FsmStatus status)
		{
		}

		////////////////////////////////////////////////////////////////
		protected override void UpdateEndState(FsmStatus status)
		{
		}

		////////////////////////////////////////////////////////////////
		protected void Hit()
		{
			// Uses the order's own range. The order must be non-null here because order.range is
			// read before any null check.
			this.Hit(this.order.range);
		}

		////////////////////////////////////////////////////////////////
		protected void Hit(ActorRange range)
		{
			if (this.order != null && range != null)
			{
				// With targetOnly set, only the current target is tried, and only if the range
				// includes it. Otherwise every enemy found in the range is tried.
				if (this.order.hit.targetOnly == true)
				{
					Character target = this.target as Character;
					if (range.Inclusion(this, target) == true)
						this.Hit(target);
				}
				else
				{
					Character[] targets = this.FindEnemies(range);
					if (targets != null)
					{
						// Each candidate goes through Hit(Character), so once the hit limit is
						// reached the remaining targets in the loop are rejected.
						for (int i = 0; i < targets.Length; i++)
							this.Hit(targets[i]);
					}
				}
			}
		}

		////////////////////////////////////////////////////////////////
		protected bool Hit(Character target)
		{
			// Dead or non-hitable targets are rejected before anything is counted.
			if (target == null || target.alive == false || target.hitable == false)
				return false;

			// maxCount 0 means unlimited. With maxCount 2 and hitCount 2, no further hit is
			// allowed.
			if (this.order == null || (this.order.hit.maxCount > 0 && this.hitCount >= this.order.hit.maxCount))
				return false;

			Hitted hitted = this.hitteds != null && this.hitteds.ContainsKey(target) == true ? this.hitteds[target] : null;
			if (hitted != null)
			{
				// A target already hit is rejected if onceOnly is set, or until rehitInterval
				// seconds have passed. A last hit at 3.0 with interval 0.5 blocks it until 3.5.
				if (this.order.hit.onceOnly == true || Time.time < hitted.time + this.order.hit.rehitInterval)
					return false;
			}

			// A new Power is built for each hit, so changes a subclass makes in OnTargetHitted do
			// not carry over to later hits.
			Power power = new Power();
			power.type = this.order.power.type;
			power.attribute = this.order.power.attribute;
			power.value = this.power * this.order.power.scale;
			power.flags = this.powerFlags;

			// Only hits that OnTargetHitted accepts raise hitCount and update the target's record.
			if (this.OnTargetHitted(target, power))
			{
				this.hitCount++;

				if (hitted == null)
				{
					hitted = new Hitted();
					if (this.hitteds == null)
						this.hitteds = new Hitteds();
					this.hitteds.Add(target, hitted);
				}
				// time feeds the rehitInterval check, and count rises with each accepted hit on
				// this target.
				hitted.time = Time.time;
				hitted.count++;
			}

			// Checked after every call that passes the filters. Reaching the limit calls
			// OnHitCountLimitReached, which may cancel the ammo.
			if (this.order.hit.maxCount > 0 && this.hitCount >= this.order.hit.maxCount)
				this.OnHitCountLimitReached();

			// Returns true once the filters pass, whatever OnTargetHitted returned.
			return true;
		}

		////////////////////////////////////////////////////////////////
		protected void Heal(ActorRange range)
		{
			// Heals run only where GetNetworkOwnership is true; elsewhere the call returns without
			// effect.
			if (this.GetNetworkOwnership() == false)
				return;

			if (this.order != null && range != null)
			{
				if (this.order.hit.targetOnly == true)
				{
					Character target = this.target as Character;
					if (range.Inclusion(this, target) == true)
						this.Heal(target);
				}
				else
				{
					// Picks friends where Hit picks enemies; the targetOnly handling is the same
					// as in Hit(ActorRange).
					Character[] targets = this.FindFriends(range);
					if (targets != null)
					{
						for (int i = 0; i < targets.Length; i++)
							this.Heal(targets[i]);
					}
				}
			}
		}

		////////////////////////////////////////////////////////////////
		protected bool Heal(Character target)
		{
			// Unlike Hit, only existence and being alive are checked, not hitable.
			if (target == null || target.alive == false)
				return false;

			if (this.order == null || (this.order.hit.maxCount > 0 && this.hitCount >= this.order.hit.maxCount))
				return false;

			// Uses the same hitteds and hitCount as Hit, so hits and heals share one limit and one
			// set of intervals.
			Hitted hitted = this.hitteds != null && this.hitteds.ContainsKey(target) == true ? this.hitteds[target] : null;
			if (hitted != null)
			{
				if (this.order.hit.onceOnly == true || Time.time < hitted.time + this.order.hit.rehitInterval)
					return false;
			}

			Power power = new Power();
			power.type = this.order.power.type;
			power.attribute = this.order.power.attribute;
			power.value = this.power * this.order.power.scale;
			power.flags = this.powerFlags;

			// Counting and limit handling are the same as in Hit(Character), but go through
			// OnTargetHealed.
			if (this.OnTargetHealed(target, power))
			{
				this.hitCount++;

				if (hitted == null)
				{
					hitted = new Hitted();
					if (this.hitteds == null)
						this.hitteds = new Hitteds();
					this.hitteds.Add(target, hitted);
				}
				hitted.time = Time.time;
				hitted.count++;
			}

			if (this.order.hit.maxCount > 0 && this.hitCount >= this.order.hit.maxCount)
				this.OnHitCountLimitReached();

			return true;
		}

		////////////////////////////////////////////////////////////////
		public void OnResume(Enumerator enumerator)
		{
			// Set in Do as the logic's onResume callback. It sets the animator speed to 1 and
			// unpauses the timer, skipping either one when it is null.
			if (this.animator != null)
				this.animator.speed = 1.0f;
			if (this.timer != null)
				this.timer.Pause(false);
		}

		////////////////////////////////////////////////////////////////
		protected virtual bool OnTargetHitted(Character target, Power power)
		{
			// 상태이상 타입
			if (this.statusOrders == null && this.order.statuses != null)
			{
				// Each configured name is resolved through the owner. Names it cannot resolve are
				// dropped, and with no owner every name is dropped.
				StatusOrders statusOrders = new StatusOrders();
				for (int i = 0; i < this.order.statuses.Length; i++)
				{
					AmmoOrder.Status ts = this.order.statuses[i];
					StatusOrder order = this.owner != null ? this.owner.GetStatusOrder(ts.name) : null;
					if (order != null)
						statusOrders.Add(order);
				}
				// Cached even when the array is empty, so the lookup runs once per ammo.
				this.statusOrders = statusOrders.ToArray();
			}

			// This event delivers the hit. The method always reports success, so every hit that
			// passes the filters is counted.
			EventManager.Send(new Event.ActorHit(this.owner, this, target, power, this.order.reaction, this.statusOrders), false);

			this.PlayEffect(this.attributes.effects.hit);
			this.PlaySfx(this.attributes.sounds.hit);

			return true;
		}

		////////////////////////////////////////////////////////////////
		protected virtual bool OnTargetHealed(Character target, Power power)
		{
			// Relies on order.statuses being non-null; AmmoOrder starts it as an empty array.
			if (this.statusOrders == null)
			{
				StatusOrders statusOrders = new StatusOrders();
				for (int i = 0; i < this.order.statuses.Length; i++)
				{
					AmmoOrder.Status ts = this.order.statuses[i];
					StatusOrder order = this.owner != null ? this.owner.GetStatusOrder(ts.name) : null;
					if (order != null)
						statusOrders.Add(order);
				}
				this.statusOrders = statusOrders.ToArray();
			}
			// Sends only power.value with Flags.None, so the powerFlags copied into power do not
			// reach the heal event.
			EventManager.Send(new Event.ActorHeal(this.owner, target, power.value, Power.Flags.None, this.order.reaction, this.statusOrders), false);

			this.PlayEffect(this.attributes.effects.hit);
			this.PlaySfx(this.attributes.sounds.hit);

			return true;
		}

		////////////////////////////////////////////////////////////////
		protected void OnHitCountLimitReached()
		{
			// Cancels only when the order allows cancelling at the hit limit; this is true by
			// default.
			if (this.order != null && this.order.cancel.maxHitCount == true)
				this.DoCancel();
		}

		////////////////////////////////////////////////////////////////
		protected override void OnOwnerDead(Actor owner)
		{
			base.OnOwnerDead(owner);

			// The base handler runs first, then the ammo cancels if the order allows cancelling on
			// owner death.
			if (this.order != null && this.order.cancel.ownerDead == true)
				this.DoCancel();
		}

		////////////////////////////////////////////////////////////////
		protected void OnActionCancelled()
		{
			// Cancels when the order allows cancelling on action cancel.
			if (this.order != null && this.order.cancel.actionCancelled == true)
				this.DoCancel();
		}

		////////////////////////////////////////////////////////////////
		protected void OnRemoveAmmoEvent(Event.RemoveAmmo data)
		{
			// && binds tighter than ||, so the ammo is destroyed if controlID equals the owner or
			// if the event's owner is this ammo's owner.
			if (data.controlID != null && data.controlID.Equals(this.owner) == true || data.owner != null && data.owner == (Actor)this.owner)
				Destroy(this.gameObject);
		}

		////////////////////////////////////////////////////////////////
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Runs on normal end and on cancel alike: it stops the create effect started in Start
			// and plays the destroy effect and sound.
			this.StopEffect(this.attributes.effects.create);
			this.PlayEffect(this.attributes.effects.destroy);
			this.PlaySfx(this.attributes.sounds.destroy);
		}

		////////////////////////////////////////////////////////////////
		[System.Serializable]
		protected class Hitted
		{
			/// <summary>
			/// Per-target record: the Time.time of the last accepted hit or heal, and how many were
			/// accepted.
			/// </summary>
			public float time;
			public int count;
		}

		/// <summary>
		/// Keyed by each actor hit or healed.
		/// </summary>
		protected class Hitteds : Dictionary<Actor, Hitted>
		{
		}
	}

	////////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class AmmoOrder : ActorOrder
	{
		[System.Serializable]
		public class Prefab
		{
			public Ammo source;
			public ActorTransform transform = new ActorTransform();
		}

		/// <summary>
		/// type and attribute are copied onto each Power. scale multiplies Ammo.power, and its
		/// default of 1 leaves the power unchanged.
		/// </summary>
		[System.Serializable]
		public class AmmoPower
		{
			public Power.Type type;
			public Power.Attribute attribute;
			public float scale = 1.0f;
		}

		/// <summary>
		/// Rules read by Ammo.Hit and Ammo.Heal. rehitInterval is in seconds against Time.time, and
		/// maxCount 0 means unlimited.
		/// </summary>
		[System.Serializable]
		public class Hit
		{
			public bool targetOnly;															// 타겟에만 적용
			public bool onceOnly = false;													// 딱 한번만 타격한다
			public float rehitInterval;														// 다시 타격할 간격
			public int maxCount;															// 최대 타격 횟수
		}

		[System.Serializable]
		public class Reaction
		{
			/// <summary>
			/// In the GetValue methods, Default returns the static zero preset, while Custom and
			/// Nothing both return the values set on the instance.
			/// </summary>
			public enum Use
			{
				Default,																	// 기본 움직임 사용
				Custom,																		// 커스텀 움직임 사용
				Nothing,																	// 움직임 사용하지 않음
			}

			[System.Serializable]
			public struct Effect
			{
				/// <summary>
				/// With Default use, the hit effect name is "Hit" for both normal and critical
				/// hits.
				/// </summary>
				public static readonly Effect zero = new Effect { normal="Hit", critical="Hit" };

				public Use use;
				public string normal;
				public string critical;

				/// <summary>
				/// The Critical flag picks the critical name. Default use with Critical gives
				/// zero.critical.
				/// </summary>
				public string GetValue(Power.Flags flags)
				{
					if (this.use == Use.Default)
						return flags.Has(Power.Flags.Critical) == false ? Effect.zero.normal : Effect.zero.critical;
					else
						return flags.Has(Power.Flags.Critical) == false ? this.normal : this.critical;
				}
			}


			[System.Serializable]
			public struct Tint
			{
				public Use use;
				[System.Serializable]
				public struct Values
				{
					public Color color;
					public float alpha;
					public float time;
				}
				public Values normal;
				public Values critical;

				/// <summary>
				/// Defaults to a white tint for normal hits and a red one for critical hits, both
				/// at alpha 0.6 for 0.2 seconds.
				/// </summary>
				public static readonly Tint zero = new Tint()
				{
					normal = new Values { color=Color.white, alpha=0.6f, time=0.2f },
					critical = new Values { color=Color.red, alpha=0.6f, time=0.2f }
				};

				public Values GetValues(Power.Flags flags)
				{
					if (this.use == Use.Default)
						return flags.Has(Power.Flags.Critical) == false ? Tint.zero.normal : Tint.zero.critical;
					else
						return flags.Has(Power.Flags.Critical) == false ? this.normal : this.critical;
				}
			}


			[System.Serializable]
			public class Shake
			{
				public Use use;
				[System.Serializable]
				public struct Values
				{
					public float time;														// 지속 시간
					public float distance;													// 흔드는 거리
					public int count;														// 몇번 흔들리나?
				}
				public Values normal;
				public Values critical;

				/// <summary>
				/// Critical hits shake longer and farther (0.08, 0.5) than normal ones (0.06, 0.2),
				/// one shake each.
				/// </summary>
				public static readonly Shake zero = new Shake()
				{
					normal = new Values { time=0.06f, distance=0.2f, count=1 },
					critical = new Values { time=0.08f, distance=0.5f, count=1 }
				};

				public Values GetValues(Power.Flags flags)
				{
					if (this.use == Use.Default)
						return flags.Has(Power.Flags.Critical) == false ? Shake.zero.normal : Shake.zero.critical;
					else
						return flags.Has(Power.Flags.Critical) == false ? this.normal : this.critical;
				}
			}


			[System.Serializable]
			public struct Push
			{
				public Use use;
				[System.Serializable]
				public struct Values
				{
					public float distance;													// 밀리는 거리
					public float time;														// 밀리는 시간

					/// <summary>
					/// Both distance and time must be positive. Push.zero.normal is all zero, so a
					/// normal hit with Default use is not valid.
					/// </summary>
					public bool valid														{ get { return (this.distance > 0.0f && this.time > 0.0f); } }
				}
				public Values normal;
				public Values critical;
				public Values dead;

				/// <summary>
				/// Default pushes: none for normal hits, a short push for critical hits and a long
				/// one for a dead target.
				/// </summary>
				public static readonly Push zero = new Push()
				{
					normal = new Values { },
					critical = new Values { distance=0.1f, time=0.3f },
					dead = new Values { distance=4.0f, time=0.6f }
				};

				/// <summary>
				/// A dead target gets the dead values whatever the flags; otherwise the Critical
				/// flag picks critical over normal.
				/// </summary>
				public Values GetValues(bool alive, Power.Flags flags)
				{
					if (this.use == Use.Default)
						return alive == false ? Push.zero.dead : (flags.Has(Power.Flags.Critical) == false ? Push.zero.normal : Push.zero.critical);
					else
						return alive == false ? this.dead : (flags.Has(Power.Flags.Critical) == false ? this.normal : this.critical);
				}
			}


			[System.Serializable]
			public struct Airborne
			{
				/// <summary>
				/// Never assigned, so every field stays zero.
				/// </summary>
				public static readonly Values zero;											// 빈값

				public Use use;
				[System.Serializable]
				public struct Values
				{
					public float height;													// 뛰는 높이
					public float raiseTime;													// 뛰어오르는 시간
					public float stayTime;													// 떠있는 시간
					public float fallTime;													// 뛰어내리는 시간
				}
				public Values normal;
				public Values critical;
				public Values dead;

				public Values GetValues(bool alive, Power.Flags flags)
				{
					// With Default use, every branch returns the all-zero zero value.
					if (this.use == Use.Default)
						return alive == false ? Airborne.zero : (flags.Has(Power.Flags.Critical) == false ? Airborne.zero : Airborne.zero);
					else
						return alive == false ? this.dead : (flags.Has(Power.Flags.Critical) == false ? this.normal : this.critical);
				}
			}


			[System.Serializable]
			public struct Stun
			{
				/// <summary>
				/// Never assigned, so its fields keep their default values.
				/// </summary>
				public static readonly Values zero;											// 빈값

				public Use use;
				[System.Serializable]
				public struct Values
				{
					public float time;														// 시간
					public float rate;														// 속도
					public string effect;													// 이펙트 이름
				}
				public Values normal;

				/// <summary>
				/// Stun has no critical or dead variant. Default use returns Stun.zero.
				/// </summary>
				public Values GetValues()
				{
					if (this.use == Use.Default)
						return Stun.zero;
					else
						return normal;
				}
			}

			public Effect effect;
			public Tint tint;
			public Shake shake = new Shake();												// 액터 떨림
			public Push push;																// 액터 밀림
			public Airborne airborne;														// 공중 뜸
			public Stun stun;																// 기절

			public static readonly Reaction zero = new Reaction();
		}

		[System.Serializable]
		public class Cancel
		{
			/// <summary>
			/// All three cancel rules are on by default.
			/// </summary>
			public bool ownerDead = true; 													// 사용자 사망시 취소
			public bool actionCancelled = true;												// 행동의 취소시 취소
			public bool maxHitCount = true;													// 행동의 최대 명중횟수 달성시
		}

		[System.Serializable]
		public struct Status
		{
			public ActorStatus.Type type;
			public string name;
		}

		////////////////////////////////////////////////////////////////////
		public Prefab prefab = new Prefab();												// 프리팹 발사 속성
		public ActorRange range = new ActorRange();											// 적용 범위
		public AmmoPower power = new AmmoPower();											// 힘
		public Hit hit = new Hit();															// 명중 대상
		public Reaction reaction = new Reaction();											// 명중시 타겟의 반응
		/// <summary>
		/// Names resolved through the owner's GetStatusOrder when a hit, heal or cast event is
		/// built.
		/// </summary>
		public Status[] statuses = new Status[0]; 											// 상태 이상들
		/// <summary>
		/// Status orders used as they are; CastAmmo adds them after the resolved ones.
		/// </summary>
		public StatusOrder[] statuses1 = new StatusOrder[0];
		public Cancel cancel = new Cancel();												// 취소시
	}

	////////////////////////////////////////////////////////////////////
	public class AmmoStock : ActorStock<AmmoOrder>
	{
	}
}
