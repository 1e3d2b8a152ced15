using System.Collections.Generic;
using Coma.Game;

namespace Coma
{
	/// <summary>
	/// The actors alive in the scene by their id, so an ID reference finds its actor.
	/// </summary>
	public static class IDManager
	{
		private static Dictionary<string, Actor> actors = new Dictionary<string, Actor>();

		public static void Add(Actor actor)
		{
			actors[actor.id] = actor;
		}

		public static void Remove(Actor actor)
		{
			Actor registered;
			// Only the actor registered under the id is removed, not a newer one that took it over.
			if (actors.TryGetValue(actor.id, out registered) && registered == actor)
			{
				actors.Remove(actor.id);
			}
		}

		public static Actor Get(string id)
		{
			Actor actor;
			return id != null && actors.TryGetValue(id, out actor) ? actor : null;
		}

		public static void Clear()
		{
			actors.Clear();
		}
	}
}
