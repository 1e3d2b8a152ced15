/*
 * Per-actor catalogue of status orders kept in five typed arrays, looked up by index or by name.
 * Every typed accessor and both type switches funnel into the two generic Get overloads, which
 * return null instead of throwing for a null array, an out-of-range index or an absent name.
 * Get(string) searches abilities, conditions, ticks, reflects and gears in that order and returns
 * the first hit, so a name shared between arrays resolves to the earliest one. Types with no array
 * here, such as Custom, yield null.
 */
using System;
using UnityEngine;

using Coma.Utility;

using Coma.Data;

using Coma.Game;

namespace Coma.Game
{
	public class StatusStock : ActorStock<StatusOrder>
	{
		#region PROPERTIES

		public	AbilityStatusOrder[]	abilities;
		public	TickStatusOrder[]		ticks;
		public	ReflectStatusOrder[]	reflects;
		public	GearStatusOrder[]		gears;
		public	ConditionStatusOrder[]	conditions;

		#endregion
	
		#region FUNCTIONS

		public StatusStock()
		{
		}

		/// <summary>
		/// Bounds-checked lookup. Example: with three entries, index 3 or -1 returns null and index
		/// 2 returns the last entry.
		/// </summary>
		public T Get<T>(T[] list, int index) where T : StatusOrder
		{
			return list != null && index >= 0 && index < list.Length ? list[index] : null;
		}

		/// <summary>
		/// Linear scan skipping null entries; the first order whose name matches is returned.
		/// </summary>
		public T Get<T>(T[] list, string name) where T : StatusOrder
		{
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					T order = list[i];
					if (order != null && order.name == name)
						return order;
				}
			}
			return null;
		}

		/// <summary>
		/// Maps a status type to its array; unlisted types return null.
		/// </summary>
		public StatusOrder Get(ActorStatus.Type type, int index)
		{
			switch (type)
			{
				case ActorStatus.Type.Ability:		return Ability(index);
				case ActorStatus.Type.Condition:	return Condition(index);
				case ActorStatus.Type.Tick:			return Tick(index);
				case ActorStatus.Type.Reflect:		return Reflect(index);
				case ActorStatus.Type.Gear:			return Gear(index);
				default:							return null;
			}
		}

		public StatusOrder Get(ActorStatus.Type type, string name)
		{
			switch (type)
			{
				case ActorStatus.Type.Ability:		return Ability(name);
				case ActorStatus.Type.Condition:	return Condition(name);
				case ActorStatus.Type.Tick:			return Tick(name);
				case ActorStatus.Type.Reflect:		return Reflect(name);
				case ActorStatus.Type.Gear:			return Gear(name);
				default:							return null;
			}
		}

		/// <summary>
		/// Abilities are searched first, so an ability shadows a tick with the same name.
		/// </summary>
		public override StatusOrder Get(string name)
		{
			StatusOrder order = Ability(name);
			if (order == null)
			{
				order = Condition(name);
				if (order == null)
				{
					order = Tick(name);
					if (order == null)
					{
						order = Reflect(name);
						if (order == null)
						{
							order = Gear(name);
						}
					}
				}
			}
			return order;
		}
	
		public AbilityStatusOrder Ability(int index)
		{
			return Get<AbilityStatusOrder>(abilities, index);
		}

		public AbilityStatusOrder Ability(string name)
		{
			return Get<AbilityStatusOrder>(abilities, name);
		}

		public ConditionStatusOrder Condition(int index)
		{
			return Get<ConditionStatusOrder>(conditions, index);
		}
	
		public ConditionStatusOrder Condition(string name)
		{
			return Get<ConditionStatusOrder>(conditions, name);
		}

		public TickStatusOrder Tick(int index)
		{
			return Get<TickStatusOrder>(ticks, index);
		}

		public TickStatusOrder Tick(string name)
		{
			return Get<TickStatusOrder>(ticks, name);
		}

		public ReflectStatusOrder Reflect(int index)
		{
			return Get<ReflectStatusOrder>(reflects, index);
		}

		public ReflectStatusOrder Reflect(string name)
		{
			return Get<ReflectStatusOrder>(reflects, name);
		}

		public GearStatusOrder Gear(int index)
		{
			return Get<GearStatusOrder>(gears, index);
		}

		public GearStatusOrder Gear(string name)
		{
			return Get<GearStatusOrder>(gears, name);
		}

		#endregion
	}
}
