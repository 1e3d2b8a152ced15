/*
 * Two item kinds. Mark can be taken and shuts down when taken. Wall can never be taken. It plays
 * its spawn effect and sound on entering the ready state, and its open effect and sound on
 * entering the end state. It shuts down once openState.time seconds have passed in the end state.
 * Its Shutdown plays the destroy effect and sound first.
 */
using System;

using UnityEngine;

using Coma.Data;
using Coma.Game.Event;

namespace Coma.Game
{
	public class Mark : Item
	{
		#region ::Public:Properties::
		
		public override bool takable {
			get { return true; }
		}
		
		#endregion
		
		#region ::Protected:Methods::
		protected override void OnTaken(Master master)
		{
			this.Shutdown();
		}
		#endregion
	}

	public class Wall : Item
	{
		#region ::Public:Types::
		
		[Serializable]
		public class WallAttributes
		{
			[Caption("생성될 때")]
			public StateAttributes spawnState;
			[Caption("열릴 때")]
			public TimeStateAttributes openState;
			[Caption("사라질 때")]
			public StateAttributes destroyState;
		}
		
		#endregion
		
		#region ::Public:Fields::
		
		public WallAttributes wallAttributes;
		
		#endregion
		
		#region ::Public:Properties::
		
		public override bool takable {
			get { return false; }
		}
		
		#endregion
		
		#region ::Protected:Methods::
		protected override void UpdateReadyState(FsmStatus status)
		{
			// Base runs first, so the kinematic handling and rise still happen before the effects
			// play.
			base.UpdateReadyState(status);
			
			switch (status.condition)
			{
			case FsmCondition.Enter:
				this.PlayEffect(this.wallAttributes.spawnState.efxID);
				this.PlaySfx(this.wallAttributes.spawnState.sfxID);
				break;
			}
		}
		
		protected override void UpdateEndState(FsmStatus status)
		{
			base.UpdateEndState(status);
			
			switch (status.condition)
			{
			case FsmCondition.Enter:
				this.PlayEffect(this.wallAttributes.openState.efxID);
				this.PlaySfx(this.wallAttributes.openState.sfxID);
				break;
				
			case FsmCondition.Update:
				// With time 3, the wall shuts down on the first update where 3 seconds have
				// passed. With time 0, it shuts down on the first update.
				if (status.elapsed >= this.wallAttributes.openState.time) {
					this.Shutdown();
				}
				break;
			}
		}
		
		protected override void Shutdown()
		{
			// Placed in Shutdown, so the destroy effects play however the wall is shut down, not
			// only on timeout.
			this.PlayEffect(this.wallAttributes.destroyState.efxID);
			this.PlaySfx(this.wallAttributes.destroyState.sfxID);
			
			base.Shutdown();
		}
		#endregion
		
		#region ::Private:Methods::
		protected override void OnTaken(Master master)
		{
			// nothing.
		}
		#endregion
	}
}
