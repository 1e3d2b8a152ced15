/*
 * Splits the order's range into count pieces along a direction and hits each piece in turn,
 * waiting interval seconds between pieces. A count below 1 is treated as 1, and nothing is hit
 * when there is no order or range.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Coma.Game
{
	public class BlowAmmo : Ammo
	{
		////////////////////////////////////////////////////////////////
		[System.Serializable]
		public class BlowAttributes
		{
			public ActorRange.Direction direction;											// 방향
			public int count = 1;															// 횟수
			public float interval = 0.005f;													// 간격
		}

		////////////////////////////////////////////////////////////////
		public BlowAttributes blowAttributes;

		protected int index = 0;
		protected ActorRange splitted = null;

		////////////////////////////////////////////////////////////////
		protected override IEnumerator Execute()
		{
			if (this.order != null && this.order.range != null)
			{
				int count = Mathf.Max(this.blowAttributes.count, 1);
				this.index = 0;
				while (this.index < count)
				{
					if (this.index > 0)
						yield return new WaitForSeconds(this.blowAttributes.interval);

					// Piece index out of count, e.g. count 3 hits pieces 0, 1 and 2 in that order.
					// Only piece 0 is hit without waiting.
					this.splitted = this.order.range.Split(this.blowAttributes.direction, this.index, count);
					this.Hit(this.splitted);

					this.index++;
				}
			}
			yield return 0;
		}
	}
}
