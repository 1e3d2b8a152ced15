/*
 * Extends CastAmmo by first ending the target's ability and tick statuses that its release
 * settings select, then running the CastAmmo heal. Each type's flag sits at the type's position in
 * the enum, and an all flag releases every type. Both checks are public, so they can be queried on
 * their own.
 */
using System.Collections;
using UnityEngine;

namespace Coma.Game
{
	public class CureAmmo : CastAmmo
	{
		////////////////////////////////////////////////////////////////
		[System.Serializable]
		public class CureAttributes
		{
			[System.Serializable]
			public class Release
			{
				[System.Serializable]
				public class Abilities
				{
					public bool all;
					/// <summary>
					/// One flag per enum value, sized from the enum's member count.
					/// </summary>
					public bool[] targets = new bool[Coma.Utility.Enum.Count<Character.Abilities.Type>()];
				}

				[System.Serializable]
				public class Ticks
				{
					public bool all;
					public bool[] targets = new bool[Coma.Utility.Enum.Count<TickStatus.Type>()];
				}

				public Abilities abilities = new Abilities();
				public Ticks ticks = new Ticks();
			}

			public Release release = new Release();
		}

		public CureAttributes cureAttributes = new CureAttributes();

		////////////////////////////////////////////////////////////////
		public CureAttributes attributes										{ get { return this.cureAttributes; } }

		////////////////////////////////////////////////////////////////
		public bool IsAbilityReleasable(Character.Abilities.Type type)
		{
			// all wins. Otherwise the type's position indexes targets, e.g. position 2 reads
			// targets[2], and a position outside the enum's count returns false.
			if (this.cureAttributes.release.abilities.all == true)
				return true;

			int index = type.ToInt();
			if (index >= 0 && index < Coma.Utility.Enum.Count<Character.Abilities.Type>())
				return this.cureAttributes.release.abilities.targets[index];

			return false;
		}

		////////////////////////////////////////////////////////////////
		public bool IsTickReleasable(TickStatus.Type ability)
		{
			// Same rule as IsAbilityReleasable, over the tick types and the ticks flags.
			if (this.cureAttributes.release.ticks.all == true)
				return true;

			int index = ability.ToInt();
			if (index >= 0 && index < Coma.Utility.Enum.Count<TickStatus.Type>())
				return this.cureAttributes.release.ticks.targets[index];

			return false;
		}

		////////////////////////////////////////////////////////////////
		protected override IEnumerator Execute()
		{
			Character actor = this.target as Character;
			if (actor != null)
			{
				AbilityStatus[] abilities = actor.GetComponents<AbilityStatus>();
				if (abilities != null)
				{
					for (int i = 0; i < abilities.Length; i++)
					{
						AbilityStatus ability = abilities[i];
						// Each ability status on the target is ended if its ability type is
						// releasable; null entries are skipped.
						if (ability != null && this.IsAbilityReleasable(ability.order.ability.type) == true)
							ability.DoEnd();
					}
				}

				TickStatus[] ticks = actor.GetComponents<TickStatus>();
				if (ticks != null)
				{
					for (int i = 0; i < ticks.Length; i++)
					{
						TickStatus tick = ticks[i];
						if (tick != null)
						{
							TickStatusOrder order = tick.order;
							// Ticks without an order are left alone.
							if (order != null && this.IsTickReleasable(order.tick.type) == true)
								tick.DoEnd();
						}
					}
				}
			}
			// The CastAmmo heal runs nested after the releases, so Play waits until it finishes.
			yield return this.StartCoroutine(base.Execute());
		}
	}
}
