/*
 * Enumerates a list in random order without copying it, by shuffling an index array one step per
 * MoveNext. An SBRandom can be passed in as the random source; without one, Unity's random is
 * used.
 */
using System;
using System.Collections.Generic;

namespace Coma.Utility {
	class RandomEnumerator<T> : System.Collections.IEnumerator, IDisposable, IEnumerator<T> {
		public RandomEnumerator(IList<T> list, SBRandom random = null) {
			this.list											= list;
			this.random											= random;
			orders												= new int[list.Count];
			orders.Fill( 0, list.Count - 1 );
		}

		void IDisposable.Dispose() {
		}

		object System.Collections.IEnumerator.Current {
			get {
				return list[orders[curIndex]];
			}
		}

		/// <summary>
		/// Current is valid only after MoveNext has returned true; at the initial curIndex of -1 it
		/// would index outside orders.
		/// </summary>
		public T Current {
			get {
				return list[orders[curIndex]];
			}
		}

		/// <summary>
		/// Each call is one Fisher–Yates step: a random slot from curIndex to the end is swapped
		/// into curIndex, so each slot of orders is yielded once per pass. Both random sources pick
		/// from curIndex to Length - 1.
		/// </summary>
		public bool MoveNext() {
			if( ++curIndex >= list.Count )
				return false;

			int index											= random != null ? random.Range( curIndex, orders.Length ) : UnityEngine.Random.Range( curIndex, orders.Length );

			int temp											= orders[curIndex];
			orders[curIndex]									= orders[index];
			orders[index]										= temp;

			return true;
		}

		public void Reset() {
			// Reset keeps the already shuffled orders, so the next pass reshuffles from that
			// state.
			curIndex											= -1;
		}

		


		private IList<T>										list;
		private SBRandom										random				= null;
		private int[]											orders;
		private int												curIndex			= -1;
	}
}
