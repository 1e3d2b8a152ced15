/*
 * Base class for pickups that rise into place and can then be taken. When an item starts, its
 * colliders are switched off. The ready state makes the rigidbody kinematic and lifts the item
 * along a curve to a set height. When the curve ends it calls DoPlay, and the play state switches
 * the colliders back on. After that, a trigger from a living Master of a matching camp calls the
 * subclass's OnTaken and then broadcasts ItemTakenEvent. This happens only when takable is true.
 */
using System;

using UnityEngine;

using Coma.Data;
using Coma.Game.Event;

namespace Coma.Game
{
	public abstract class Item : Actor
	{
		#region ::Public:Types::
		
		[Serializable]
		public class StateAttributes
		{
			[Caption("이펙트 아이디", "상태가 시작될 때 사용할 이펙트의 아이디.")]
			public string efxID;
			[Caption("사운드 아이디", "상태가 시작될 때 사용할 사운드의 아이디.")]
			public string sfxID;
		}
		
		[Serializable]
		public class TimeStateAttributes
		{
			[Caption("이펙트 아이디", "상태가 시작될 때 사용할 이펙트의 아이디.")]
			public string efxID;
			[Caption("사운드 아이디", "상태가 시작될 때 사용할 사운드의 아이디.")]
			public string sfxID;
			[Caption("유지 시간", "이 상태가 유지될 시간. 지정된 시간이 지나면 다음 상태로 변경된다.\n\nn: n초 이후 상태 변경.")]
			public float time;
		}
		
		[Serializable]
		public class NotifyAttributes
		{
			[Caption("텍스트", "표시할 메시지의 내용.")]
			public string text;
			[Caption("표시시간", "메시지를 표시할 시간.")]
			public float time = 2f;
			[Caption("텍스트 색상 1", "표시할 메시지의 색상 윗단.")]
			public Color color1 = Color.white;
			[Caption("텍스트 색상 2", "표시할 메시지의 색상 아랫단.")]
			public Color color2 = Color.white;
			[Caption("테두리 색상", "표시할 메시지의 테두리 색상.")]
			public Color border = Color.black;
		}
		
		[Serializable]
		public class ItemAttributes
		{
			public Type type = Type.None;

			public enum Type
			{
				None = 0,
				Heal = 1,
			}
		}
		
		[Serializable]
		public class SpawnAttributes
		{
			public float time;
			public float height;
			public AnimationCurve curve;
		}
		
		public class BackupAttributes
		{
			public bool navigation;
			public bool kinematic;
		}
		#endregion
		
		#region ::Public:Fields::
		
		public ItemAttributes itemAttributes;
		public SpawnAttributes spawnAttributes;
		/// <summary>
		/// Created here because the ready state's Enter writes into it without a null check.
		/// </summary>
		public BackupAttributes backupAttributes = new BackupAttributes();
		#endregion
		
		#region ::Public:Properties::
		
		public abstract bool takable {
			get;
		}
		#endregion

		#region ::Protected:Methods::

		protected Item() : base()
		{
			// nothing.
		}
		
		protected override void Start()
		{
			base.Start();
			
			// Colliders stay off while the item is rising, so no trigger can take it early.
			// UpdatePlayState turns them back on.
			this.EnableColliders(false);
		}

		protected void EnableColliders(bool enabled)
		{
			// Only colliders on this GameObject are toggled; colliders on child objects are not
			// touched.
			Collider[] colliders = base.GetComponents<Collider>();
			for (int i = 0; i < colliders.Length; ++i) {
				colliders[i].enabled = enabled;
			}
		}

		protected override void UpdateReadyState(FsmStatus status)
		{
			switch (status.condition)
			{
			case FsmCondition.Enter:
				if (this.rigidbody != null) {
					// The original kinematic flag is saved so Leave can restore it. The body is
					// held kinematic so physics does not fight the position writes during the
					// rise.
					this.backupAttributes.kinematic = this.rigidbody.isKinematic;
					this.rigidbody.isKinematic = true;
				}
				break;
				
			case FsmCondition.Update:
				// Elapsed time as a fraction of spawn time, capped at 1. For example, with time 2
				// and elapsed 0.5 this gives 0.25, and the height becomes height × curve(0.25).
				float percentage = Mathf.Min(status.elapsed.DivideBy(this.spawnAttributes.time), 1f);
				float height = this.spawnAttributes.height * this.spawnAttributes.curve.Evaluate(percentage);
				// Only Y is replaced, so the curve value sets an absolute world height rather than
				// an offset.
				this.transform.position = new Vector3(this.position.x, height, this.position.z);

				// Because Min returns exactly 1f once elapsed reaches the spawn time, this
				// equality check is reliable.
				if (percentage == 1f) {
					this.DoPlay();
				}
				break;
				
			case FsmCondition.Leave:
				if (this.rigidbody != null) {
					this.rigidbody.isKinematic = this.backupAttributes.kinematic;
				}
				break;
			}
		}

		protected override void UpdatePlayState(FsmStatus status)
		{
			switch (status.condition)
			{
			case FsmCondition.Enter:
				this.EnableColliders(true);
				break;
			}
		}

		protected override void UpdateEndState(FsmStatus status)
		{
			// nothing.
		}

		protected override void OnTriggerEnter(Collider collider)
		{
			// Items whose takable is false ignore every trigger. For the others, the touching
			// object must carry a Master that is alive.
			if (this.takable) {
				if (collider != null) {
					Master master = collider.GetComponent<Master>();
					if (master != null && master.alive) {
						// A Neutral item lets any master take it; otherwise the camps must match.
						// OnTaken runs before the taken event is sent.
						if (this.camp == Camp.Neutral || this.camp == master.camp) {
							this.OnTaken(master);
							
							EventManager.Send(new ItemTakenEvent(master, this));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Called before ItemTakenEvent is sent, so subclass effects such as shutting down happen
		/// first.
		/// </summary>
		protected abstract void OnTaken(Master master);
		#endregion
	}
}
