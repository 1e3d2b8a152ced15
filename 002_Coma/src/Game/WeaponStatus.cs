/*
 * Temporary weapon swap. Execute pushes the order's phase on a Master owner, hides the original
 * child, spawns the prefab under node posed like the original, runs the base routine and then
 * calls DoEnd. DoEnd undoes each step: it pops the phase, shows the original and destroys the
 * spawned weapon. Empty OnBegin and OnEnd keep the base hooks from running, and IsHigherThan
 * always returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game
{
	[Serializable]
	public class WeaponStatus : ActorStatus
	{
		#region PROPERTIES

		public	WeaponStatusOrder	order
		{
			get { return base.order as WeaponStatusOrder; }
		}
		
		Transform						original;
		GameObject						weapon;
		
		#endregion

		#region FUNCTIONS

		public override bool IsHigherThan(StatusOrder order) { return false; }

		protected override void Update()
		{
			base.Update();
		}
		
		public override void DoEnd()
		{
			base.DoEnd();

			WeaponStatusOrder w = order;
			if (w == null)
				return;

			Master master = owner as Master;
			// Pops only under the same condition Execute pushed under, keeping the Master's phase
			// stack balanced.
			if (master != null && master.phases != null && !string.IsNullOrEmpty(w.weapon.phase))
				master.phases.PopPhase();

			if (original != null)
				original.gameObject.SetActive(true);

			if (weapon != null)
				UnityEngine.Object.Destroy(weapon);
		}

		protected override IEnumerator Execute()
		{
			WeaponStatusOrder o = order;
			if (o == null)
				yield break;
			
			Master master = owner as Master;
			if (master != null && master.phases != null && !string.IsNullOrEmpty(o.weapon.phase))
				master.phases.PushPhase(o.weapon.phase);

			if (!string.IsNullOrEmpty(o.weapon.original))
			{
				// Looked up as a child of this status's own transform by name.
				original = transform.FindChild(o.weapon.original);
				if (original != null)
					original.gameObject.SetActive(false);
			}

			if (!string.IsNullOrEmpty(o.weapon.node) && o.weapon.prefab != null)
			{
				Transform node = transform.FindChild(o.weapon.node);
				if (node != null)
				{
					weapon = UnityEngine.Object.Instantiate(o.weapon.prefab) as GameObject;
					weapon.transform.parent = node;
					
					// The weapon copies the original's pose when it was found, otherwise the
					// node's.
					Transform t = original != null ? original.transform : node.transform;
					if (t != null)
					{
						weapon.transform.position = t.position;
						weapon.transform.rotation = t.rotation;
					}
				}
			}
			
			yield return Call(base.Execute());
			
			// Cleanup runs once the base routine finishes.
			DoEnd();
		}

		protected override void OnBegin()
		{
		}

		protected override void OnEnd()
		{
		}

		#endregion
	}
}
