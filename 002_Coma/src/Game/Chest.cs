/*
 * A chest item that is takable only while its state machine exists and is in Play. Ready stops the
 * body animation, and Play runs an idle effect that is stopped again on leaving Play. Taking it
 * calls DoEnd. End plays the body animation with the open effect and sound, then calls Shutdown
 * after schedule.hideTime seconds, which adds destroy feedback before the base shutdown.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Game.Event;

namespace Coma.Game {
	public class Chest : Item {
		public ChestAttributes chestAttributes = new ChestAttributes ();

		public Chest () { }

		/// <summary>
		/// The null check makes the chest report not takable before its state machine exists.
		/// </summary>
		public override bool takable { get { return fsm != null && fsm.IsState<State> (State.Play); } }

		protected override void UpdateReadyState (FsmStatus status) {
			base.UpdateReadyState (status);

			switch (status.condition) {
				case FsmCondition.Enter:
					if (body != null && body.animation != null) {
						// Stopping here keeps the body animation from playing until End starts it
						// again.
						body.animation.Stop ();
					}
					break;
				case FsmCondition.Leave:
					break;
			}
		}

		protected override void UpdatePlayState (FsmStatus status) {
			base.UpdatePlayState (status);

			switch (status.condition) {
				case FsmCondition.Enter:
					this.PlayEffect (chestAttributes.effects.idle);
					break;
				case FsmCondition.Leave:
					StopEffect (chestAttributes.effects.idle);
					break;
			}
		}

		protected override void UpdateEndState (FsmStatus status) {
			base.UpdateEndState (status);

			switch (status.condition) {
				case FsmCondition.Enter:
					if (body != null && body.animation != null) {
						body.animation.Play ();
					}

					this.PlayEffect (chestAttributes.effects.open);
					PlaySfx (chestAttributes.sounds.open);
					break;
				case FsmCondition.Update:
					// With the default hideTime of 2, the opened chest stays for two seconds of
					// End before Shutdown.
					if (status.elapsed >= chestAttributes.schedule.hideTime) {
						Shutdown ();
					}
					break;
				case FsmCondition.Leave:
					break;
			}
		}

		protected override void Shutdown () {
			this.PlayEffect (chestAttributes.effects.destroy);
			PlaySfx (chestAttributes.sounds.destroy);

			base.Shutdown ();
		}

		protected override void OnTaken (Master master) {
			DoEnd ();
		}

		[System.Serializable]
		public class ChestAttributes {
			public Schedule schedule = new Schedule ();
			public Effects effects = new Effects ();
			public Sounds sounds = new Sounds ();

			[System.Serializable]
			public class Schedule {
				public float hideTime = 2;
			}
			[System.Serializable]
			public class Effects {
				public string idle = default(string);
				public string open = default(string);
				public string destroy = default(string);
			}
			[System.Serializable]
			public class Sounds {
				public string open = default(string);
				public string destroy = default(string);
			}
		}
	}
}
