/*
 * Sound-effect orders. SFXOrder carries an audio clip with a delay, a volume and a flag to ignore
 * distance. SFXStock is an ActorStock of these orders and adds no members of its own.
 */
using System;

using UnityEngine;

using Coma.Data;
using Coma.Game.Event;

namespace Coma.Game
{
	[Serializable]
	public class SFXOrder : ActorOrder
	{
		#region ::Public:Types::
		
		[Serializable]
		public class Prefab
		{
			public AudioClip source;
			public float delay;
			public bool ignoreDistance;
			public float volume = 1f;
		}
		#endregion
		
		#region ::Public:Fields::
		
		public Prefab prefab = new SFXOrder.Prefab();
		#endregion
	}

	public class SFXStock : ActorStock<SFXOrder>
	{
		#region ::Public:Methods::
		#endregion
		
		#region ::Private:Methods::
		#endregion
	}
}
