/*
 * Attaches the ammo to a named child of the owner's body, at zero local offset. After beginDelay
 * it hits the order's range count times, interval seconds apart, then waits endDelay before
 * ending.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Coma.Utility;

namespace Coma.Game
{
	public class BreathAmmo : Ammo
	{
		////////////////////////////////////////////////////////////////
		[System.Serializable]
		public struct Breath
		{
			public string attach;
			public float beginDelay;
			public float interval;
			public int count;
			public float endDelay;
		}

		public Breath breath;

		protected float activeTime = 0.0f;													// 누적 시간
		protected int hittingCount = 0;														// 타격 횟수

		////////////////////////////////////////////////////////////////
		protected override IEnumerator Execute()
		{
			if (this.owner != null && this.owner.body != null)
			{
				Transform transform = this.owner.body.transform.FindChildRecursive(this.breath.attach, true);
				if (transform != null)
				{
					this.transform.parent = transform;
					this.transform.localPosition = Vector3.zero;
				}
			}

			yield return new WaitForSeconds(this.breath.beginDelay);
			while (true)
			{
				this.Hit();

				// The hit comes before the check, so a count of 0 or 1 still gives one hit. Count
				// 3 gives hits at 0, interval and twice interval after beginDelay.
				if (++this.hittingCount >= this.breath.count)
					break;

				yield return new WaitForSeconds(this.breath.interval);
			}
			yield return new WaitForSeconds(this.breath.endDelay);
		}
	}
}
