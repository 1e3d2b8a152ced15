using System;

namespace Coma.Utility {
	/// <summary>
	/// Linear congruential generator; the same seed always gives the same sequence.
	/// </summary>
	public class SBRandom {
		/// <summary>
		/// Shared instance seeded only with the current millisecond, so just 1000 starting states.
		/// </summary>
		public static SBRandom				global				= new SBRandom( DateTime.UtcNow.Millisecond );
		public const int					RAND_MAX			= 32767;

		public SBRandom(int seed) {
			this.seed											= seed;
		}

		public int							seed {
			get;
			set;
		}

		/// <summary>
		/// Rand between 0 ~ RAND_MAX(32767)
		/// </summary>
		/// <returns>Random value.</returns>
		public int Rand() {
			// int overflow wraps silently here, which the sequence depends on.
			seed												= seed * 214013 + 2531011;

			return (seed >> 16) & RAND_MAX;
		}

		/// <summary>
		/// Gets the unit rand.
		/// </summary>
		/// <returns>range 0.0f ~ 1.0f</returns>
		public float UnitRand() {
			// Both 0 and 1 can come out, as 32767/32767 is 1.
			return Rand() / (float)RAND_MAX;
		}

		/// <summary>
		/// Range the specified min and max.
		/// </summary>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Max.</param>
		public float Range(float min, float max) {
			return min + (UnitRand() * (max - min));
		}

		/// <summary>
		/// Result runs from min to max-1; max equal to min divides by zero.
		/// </summary>
		public int Range(int min, int max) {
			int dis												= max - min;

			return min + ( Rand() % dis );
		}
	}
}
