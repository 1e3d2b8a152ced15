/*
 * Serializable data describing status effects that can be applied to an actor. StatusOrder holds
 * the shared settings: work mode, bias, how a new status attaches (new, replace or stack), end
 * flag, time, stack count and create/destroy effect and sound names. Each subclass adds its own
 * payload and reports a fixed ActorStatus.Type through the abstract type property. StatusStock
 * stores the orders in typed arrays and picks among them by that type, while ActorStatus
 * subclasses such as TickStatus and WeaponStatus cast their base order back to the matching
 * subclass.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

using Coma.Utility;

using Coma.Data;
using Coma.Game;

using Coma.Game.AI;
using Coma.Game.NodeTree;
using Coma.Game.NodeTree.Logic;

namespace Coma.Game
{
	#region STATUS ORDER

	[Serializable]
	public abstract class StatusOrder : ActorOrder
	{
		/// <summary>
		/// Active is pinned to 1, leaving Passive at 0.
		/// </summary>
		public enum Work { Passive, Active = 1 };
		public enum Bias { Positive, Negative };
		public enum Attach { New, Replace, Stack };

		[Serializable]
		public struct Sounds
		{
			public string	create;
			public string	destroy;
		}
	
		[Serializable]
		public struct Effects
		{
			public string	create;
			public string	destroy;
		}
	
		/// <summary>
		/// New orders default to Active; the other enum fields start at their first member
		/// (Positive, New).
		/// </summary>
		public	Work				work = Work.Active;
		public	Bias				bias;
		public	Attach				attach;
		public	ActorStatus.EndFlag	end;
		/// <summary>
		/// StatusStock.Get by type dispatches on this value.
		/// </summary>
		public	abstract ActorStatus.Type	type { get; }
		public	float				time;
		public	int					stacks;
		public	Effects				effects;
		public	Sounds				sounds;
	
		protected StatusOrder()
		{
		}
	}
	
	/// <summary>
	/// Plain list of orders with no members of its own.
	/// </summary>
	public class StatusOrders : List<StatusOrder>
	{
		public StatusOrders() {}
	}

	#endregion
	
	#region ABILITY

	[Serializable]
	public class AbilityStatusOrder : StatusOrder
	{
		[Serializable]
		public struct Ability
		{
			public	Character.Abilities.Type	type;
			public	AbilityOperator				operating;
			public	AbilityValueApply			apply;
			public	float						value;
		}
		
		public	Ability	ability = new Ability();

		public AbilityStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			get { return ActorStatus.Type.Ability; }
		}
	}
	
	#endregion
	
	#region CONDITION

	[Serializable]
	public class ConditionStatusOrder : StatusOrder
	{
		[Serializable]
		public class Condition
		{
			/// <summary>
			/// A new condition defaults to DamageRegist with the Up action.
			/// </summary>
			public	Character.Conditions.Type	type = Character.Conditions.Type.DamageRegist;
			public	Character.Conditions.Action	action = Character.Conditions.Action.Up;
		}
		
		/// <summary>
		/// Condition is a class, so it is created here to keep the field non-null on a newly
		/// constructed order.
		/// </summary>
		public	Condition	condition = new Condition();
				
		public ConditionStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			get { return ActorStatus.Type.Condition; }
		}
	}
	
	#endregion

	#region TICK

	[Serializable]
	public class TickStatusOrder : StatusOrder
	{
		[Serializable]
		public struct Tick
		{
			[Serializable]
			public struct TickPower
			{
				/// <summary>
				/// TickStatus.Evaluate reads attribute only for BasisRate, where value becomes a
				/// rate over the owner's power in that attribute.
				/// </summary>
				public	Power.Attribute	attribute;
				public	AbilityValueApply	apply;
				public	float				value;
			}

			public	TickStatus.Type	type;
			/// <summary>
			/// Seconds between ticks; TickStatus.OnBegin schedules ticks only when this is above
			/// zero.
			/// </summary>
			public	float			interval;
			public	TickPower		power;
			/// <summary>
			/// Passed unchanged with every hit or heal event the tick sends.
			/// </summary>
			public	AmmoOrder.Reaction	reaction;
		}
		
		public	Tick	tick = new Tick();

		public TickStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			get { return ActorStatus.Type.Tick; }
		}
	}
	
	#endregion

	#region REFLECT

	[Serializable]
	public class ReflectStatusOrder : StatusOrder
	{
		[Serializable]
		public struct Reflect
		{
			public	Power.Attribute	type;
			public	AbilityValueApply	apply;
			public	float				take;
			public	float				reflect;
		}
		
		public	Reflect[]	reflects;

		public ReflectStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			get { return ActorStatus.Type.Reflect; }
		}
	}
	
	#endregion

	#region GEAR

	[Serializable]
	public class GearStatusOrder : StatusOrder
	{
		[Serializable]
		public struct Gear
		{
			/// <summary>
			/// Applied to target when the status begins and ends; None presumably leaves it
			/// untouched.
			/// </summary>
			public	enum Behaviour { None, On, Off }
			public	MonoBehaviour	target;
			public	Behaviour	begin;
			public	Behaviour	end;
		}
		
		public	Gear[]	gears;

		public GearStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			get { return ActorStatus.Type.Gear; }
		}
	}
	
	#endregion

	#region WEAPON

	[Serializable]
	public class WeaponStatusOrder : StatusOrder
	{
		[Serializable]
		public struct Weapon
		{
			/// <summary>
			/// phase is pushed on the Master's phases, node names the child that receives prefab,
			/// and original names the child hidden meanwhile.
			/// </summary>
			public	string		phase;
			public	string		node;
			public	string		original;
			public	GameObject	prefab;
		}
		
		public	Weapon	weapon = new Weapon();

		public WeaponStatusOrder()
		{
		}
		
		public override ActorStatus.Type type
		{
			// Reports Custom, for which StatusStock's type-based Get overloads return null.
			get { return ActorStatus.Type.Custom; }
		}
	}
	
	#endregion
}
