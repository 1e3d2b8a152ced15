using System.Collections;
using System.Collections.Generic;

namespace Coma.Utility
{
	/// <summary>
	/// What the scenes drive each frame besides Unity: the project's timers (TimerManager,
	/// TimerManager0) and the enumerators started with Execute(), which move one step per update.
	/// </summary>
	public static class Manager
	{
		private static List<IEnumerator> enumerators = new List<IEnumerator>();

		/// <summary>
		/// Runs the enumerator up to its first yield now and the rest one step each update.
		/// </summary>
		public static void Execute(this IEnumerator enumerator)
		{
			if (enumerator.MoveNext())
			{
				enumerators.Add(enumerator);
			}
		}

		public static void Update(float delta)
		{
			TimerManager.Update(delta);
			TimerManager0.Update(delta);

			// A finished enumerator leaves the list; one added during the loop starts next update.
			for (int i = enumerators.Count - 1; i >= 0; i--)
			{
				if (!enumerators[i].MoveNext())
				{
					enumerators.RemoveAt(i);
				}
			}
		}
	}
}
