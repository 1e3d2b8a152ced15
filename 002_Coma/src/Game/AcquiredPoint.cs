/*
 * A collectible point item that can be taken only while its state machine is in Play. It plays
 * configured effect and sound keys on entering Ready and Play, when taken and when shut down.
 * Taking it calls DoEnd, and each End update measures elapsed time against schedule.deadTime until
 * Shutdown runs.
 */
using Coma.Utility;
using UnityEngine;

namespace Coma.Game {
	public class AcquiredPoint : Item {
		public PointAttributes pointAttributes = new PointAttributes ();

		public AcquiredPoint () { }

		public override bool takable { get { return fsm.IsState<State> (State.Play); } }

		protected override void UpdateReadyState (FsmStatus status) {
			base.UpdateReadyState (status);

			switch (status.condition) {
				case FsmCondition.Enter:
					this.PlayEffect (pointAttributes.effects.create);
					PlaySfx (pointAttributes.sounds.create);
					break;
				case FsmCondition.Leave:
					break;
			}
		}

		protected override void UpdatePlayState (FsmStatus status) {
			base.UpdatePlayState (status);

			switch (status.condition) {
				case FsmCondition.Enter:
					this.PlayEffect (pointAttributes.effects.spawned);
					PlaySfx (pointAttributes.sounds.spawned);
					break;
				case FsmCondition.Leave:
					break;
			}
		}

		protected override void UpdateEndState (FsmStatus status) {
			base.UpdateEndState (status);

			switch (status.condition) {
				case FsmCondition.Update:
					// The ratio is clamped to 1 so the equality test can fire once time runs past
					// the deadline, e.g. deadTime 2 and elapsed 2.5 give 1.25, clamped to 1, so
					// Shutdown runs.
					float ratio = Mathf.Min (status.elapsed.DivideBy (pointAttributes.schedule.deadTime), 1f);
					if (ratio == 1) {
						Shutdown ();
					}
					break;
				case FsmCondition.Leave:
					break;
			}
		}

		protected override void Shutdown () {
			this.PlayEffect (pointAttributes.effects.destroy);
			PlaySfx (pointAttributes.sounds.destroy);

			// Destroy feedback is played before the base shutdown runs.
			base.Shutdown ();
		}

		protected override void OnTaken (Master master) {
			this.PlayEffect (pointAttributes.effects.taken);
			PlaySfx (pointAttributes.sounds.taken);

			// Taken feedback plays first, then DoEnd moves the item into End, where the deadTime
			// countdown starts.
			DoEnd ();
		}

		[System.Serializable]
		public class PointAttributes {
			public int point = 1;

			public Schedule schedule = new Schedule ();
			public Effects effects = new Effects ();
			public Sounds sounds = new Sounds ();

			[System.Serializable]
			public class Schedule {
				public float deadTime = 0;
			}
			[System.Serializable]
			public class Effects {
				public string create = default(string);
				public string spawned = default(string);
				public string taken = default(string);
				public string destroy = default(string);
			}
			[System.Serializable]
			public class Sounds {
				public string create = default(string);
				public string spawned = default(string);
				public string taken = default(string);
				public string destroy = default(string);
			}
		}
	}
}
