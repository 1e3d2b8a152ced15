using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma
{
	public enum FsmCondition
	{
		Enter,
		Update,
		Leave,
	}

	[Flags]
	public enum FsmFlags
	{
		None = 0,
		Restartable = 1 << 0,	// a change whose path goes through the state leaves it and enters it again
	}

	public delegate void FsmStateHandler(FsmStatus status);

	/// <summary>
	/// What a state handler is told: why it is called, how long its state has lasted, and the
	/// time of this frame.
	/// </summary>
	public class FsmStatus
	{
		public FsmCondition condition;
		public float elapsed;
		public float delta;
	}

	/// <summary>
	/// The keys of a nested state from the top, e.g. (Play, Move, Walk). Keys match by name, so an
	/// enum value and its string form (as sent over the network) are the same state.
	/// </summary>
	public class FsmPath
	{
		public readonly string[] keys;

		public FsmPath(params object[] path)
		{
			keys = Array.ConvertAll(path, key => key.ToString());
		}

		public override string ToString()
		{
			return string.Join("/", keys);
		}
	}

	/// <summary>
	/// A state machine of nested states, run on its owner's object. Changing state leaves the
	/// current states from the deepest up to the part shared with the new path, then enters the
	/// new ones from the top down. A handler may change the state again from Enter or Leave; the
	/// change it started then stops where it is. Each frame every current state gets Update, from
	/// the top down, with the time of the owner's timer (or the frame time without one).
	/// </summary>
	public class Fsm : MonoBehaviour
	{
		public class State
		{
			public string name;
			public FsmStateHandler handler;
			public FsmFlags flags;
			public FsmStatus status = new FsmStatus();
		}

		MonoBehaviour owner;
		Timer timer;
		Dictionary<string, State> states = new Dictionary<string, State>();
		List<State> path = new List<State>();
		int changes;

		/// <summary>
		/// The deepest current state, or null.
		/// </summary>
		public State current { get { return path.Count > 0 ? path[path.Count - 1] : null; } }

		public static Fsm Create(MonoBehaviour owner, Timer timer = null)
		{
			var fsm = owner.gameObject.AddComponent<Fsm>();
			fsm.owner = owner;
			fsm.timer = timer;
			return fsm;
		}

		/// <summary>
		/// Adds a state under a key or an FsmPath; the states above a nested one are added first.
		/// </summary>
		public void AddState(object key, FsmStateHandler handler, FsmFlags flags = FsmFlags.None)
		{
			var path = key as FsmPath ?? new FsmPath(key);
			var state = new State();
			state.name = path.keys[path.keys.Length - 1];
			state.handler = handler;
			state.flags = flags;
			states[path.ToString()] = state;
		}

		/// <summary>
		/// Goes to the state at the path. A path that names no added state changes nothing, and
		/// neither does the current path unless a state on it is Restartable.
		/// </summary>
		public void SetState(params object[] path)
		{
			var target = new List<State>();
			var key = string.Empty;
			foreach (var k in path)
			{
				key = target.Count == 0 ? k.ToString() : key + "/" + k;
				State state;
				if (!states.TryGetValue(key, out state))
					return;
				target.Add(state);
			}

			// A Restartable state that the new path goes through is left and entered again.
			int shared = 0;
			while (shared < this.path.Count && shared < target.Count && this.path[shared] == target[shared] &&
				(target[shared].flags & FsmFlags.Restartable) == 0)
				shared++;

			if (shared == target.Count && shared == this.path.Count)
				return;

			Change(shared, target);
		}

		/// <summary>
		/// Leaves every current state; the machine is then in no state (IsNull).
		/// </summary>
		public void ExitState()
		{
			Change(0, new List<State>());
		}

		public bool IsState<T>(T key)
		{
			return IsState(new object[] { key });
		}

		/// <summary>
		/// Whether the current states begin with the path, e.g. (Play) while in (Play, Move).
		/// </summary>
		public bool IsState(params object[] path)
		{
			if (path.Length > this.path.Count)
				return false;

			for (int i = 0; i < path.Length; i++)
			{
				if (this.path[i].name != path[i].ToString())
					return false;
			}
			return true;
		}

		public bool IsNull()
		{
			return path.Count == 0;
		}

		void Change(int shared, List<State> target)
		{
			int change = ++changes;

			while (path.Count > shared)
			{
				var state = path[path.Count - 1];
				path.RemoveAt(path.Count - 1);
				Call(state, FsmCondition.Leave);
				if (change != changes)
					return;
			}

			for (int i = shared; i < target.Count; i++)
			{
				var state = target[i];
				path.Add(state);
				state.status.elapsed = 0;
				state.status.delta = 0;
				Call(state, FsmCondition.Enter);
				if (change != changes)
					return;
			}
		}

		void Update()
		{
			// The machine goes with its owner, e.g. a physics component that removes itself.
			if (owner == null)
			{
				Destroy(this);
				return;
			}

			if (timer != null && !timer.playing)
				return;

			float delta = timer != null ? timer.delta : Time.deltaTime;
			int change = changes;
			for (int i = 0; i < path.Count; i++)
			{
				var state = path[i];
				state.status.elapsed += delta;
				state.status.delta = delta;
				Call(state, FsmCondition.Update);
				if (change != changes)
					return;
			}
		}

		static void Call(State state, FsmCondition condition)
		{
			state.status.condition = condition;
			if (state.handler != null)
				state.handler(state.status);
		}
	}
}
