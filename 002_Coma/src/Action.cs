/*
 * Base component for scripted behaviours: a subclass supplies Execute as a coroutine body, and
 * Play or Do wraps it in an Enumerator and starts it with StartCoroutine. Only one body runs at a
 * time; starting another first ends the running one with a Change condition and calls the
 * destructor registered for the outgoing body. Helper coroutines from Call, nested actions from
 * Run and the single Holder are tracked so End can stop them together. Completion comes back
 * through OnComplete, which ends the run, fires onComplete and may destroy the component.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Coma
{
	public abstract class Action : MonoBehaviour
	{
		protected Enumerator enumerator;
		protected Commands current;
		protected Holder holder;

		public float delta => enumerator.delta;
		/// <summary>
		/// Paused counts as playing, so Stop still cancels an action waiting out a Delay and
		/// playTime keeps growing during the pause.
		/// </summary>
		public bool playing => (enumerator != null && (enumerator.playing || enumerator.pausing == true));
		public bool complete => enumerator == null || enumerator.completed == true;

		[NonSerialized] public float playTime;
		[NonSerialized] public EventCallback onEvent;
		[NonSerialized] public CompleteCallback onComplete;
		[NonSerialized] public bool autoDelete;
		public delegate IEnumerator Commands();
		public delegate void CommandsDestructor(Commands next);
		public delegate void EventCallback(ActionStatus status);
		public delegate void CompleteCallback();
		protected abstract IEnumerator Execute();
		protected Dictionary<Commands, CommandsDestructor> destructors = new Dictionary<Commands, CommandsDestructor>();
		protected List<IEnumerator> calls = new List<IEnumerator>();
		protected List<Action> actions = new List<Action>();

		/// <summary>
		/// Only the first destructor registered for a given body is kept; later registrations for
		/// it are ignored.
		/// </summary>
		protected void SetCommandsDestructor(Commands commands, CommandsDestructor destructor)
		{
			if (commands != null && destructor != null && !destructors.ContainsKey(commands))
			{
				destructors.Add(commands, destructor);
			}
		}
		protected virtual void Awake() { }
		protected virtual void Start() { }
		protected virtual void OnDestroy()
		{
			CancelInvoke();
			EventManager.Remove(this);
		}
		protected virtual void Update()
		{
			if (playing) { playTime += Time.deltaTime; }
		}

		public virtual Coroutine Play()
		{
			return Do(Execute);
		}
		/// <summary>
		/// Takes effect only while the enumerator is in Play; MoveNext then idles the coroutine
		/// until the timer's delay is no longer positive.
		/// </summary>
		public void Delay(float time)
		{
			if (enumerator != null)
			{
				enumerator.Pause(time);
			}
		}
		protected virtual Coroutine Do(Commands commands)
		{
			Coroutine coroutine = null;
			// End clears enumerator but leaves current set, so the destructor lookup below still
			// finds the outgoing body and receives the incoming one, which may be null.
			if (enumerator != null) { End(ActionCondition.Change); }

			if (current != null)
			{
				if (destructors.ContainsKey(current))
				{
					CommandsDestructor destructor = destructors[current];
					if (destructor != null) { destructor(commands); }
				}
			}

			if (commands != null)
			{
				// commands() is invoked here, so each Do builds a fresh iterator of the body, and
				// playTime restarts at zero.
				enumerator = new Enumerator(commands());
				enumerator.onResume = OnResume;
				enumerator.onComplete = OnComplete;
				current = commands;
				playTime = 0;
				coroutine = StartCoroutine(enumerator);
			}
			return coroutine;
		}
		protected Coroutine Call(IEnumerator code)
		{
			Coroutine coroutine = null;
			if (code != null)
			{
				calls.Add(code);
				coroutine = StartCoroutine(code);
			}
			return coroutine;
		}
		protected Coroutine Run(Action action)
		{
			Coroutine coroutine = null;
			if (action != null)
			{
				actions.Add(action);
				coroutine = action.Play();
			}
			return coroutine;
		}
		protected Coroutine Hold(Holder holder)
		{
			Coroutine coroutine = null;
			if (this.holder != null) { this.holder.Stop(); }
			this.holder = holder;
			if (holder != null) { coroutine = holder.Play(); }
			return coroutine;
		}

		public void Stop()
		{
			if (playing) { End(ActionCondition.Cancel); }
			if (autoDelete) { Destroy(this); }
		}
		public void Stop(bool autoDelete)
		{
			this.autoDelete = autoDelete;
			Stop();
		}
		/// <summary>
		/// The enumerator is cleared before events and hooks run, so a handler that calls Stop sees
		/// playing as false and does not re-enter; after that helper coroutines, nested actions and
		/// the holder are stopped and forgotten. Nothing happens when no run is active.
		/// </summary>
		protected virtual void End(ActionCondition condition, Enumerator enumerator = null)
		{
			if (this.enumerator != null)
			{
				StopCoroutine(this.enumerator);
				this.enumerator.Stop();
				this.enumerator = null;

				SendEvent(condition);
				switch (condition)
				{
					case ActionCondition.Complete: OnCompletedEvent(); break;
					case ActionCondition.Cancel: OnCancelledEvent(); break;
				}

				for (int i = 0; i < calls.Count; i++)
				{
					if (calls[i] != null) { StopCoroutine(calls[i]); }
				}
				calls.Clear();

				for (int i = 0; i < actions.Count; i++)
				{
					if (actions[i] != null) { actions[i].Stop(); }
				}
				actions.Clear();

				if (holder != null)
				{
					holder.Stop();
					holder = null;
				}
			}
		}
		protected bool IsCommands(Commands commands)
		{
			// Compares method names only, so delegates to same-named methods on different objects
			// count as the same body; a null current gives false.
			return current != null && current.Method.Name.Equals(commands.Method.Name);
		}
		protected void SendEvent(ActionCondition condition)
		{
			if (onEvent != null)
			{
				onEvent(new ActionStatus(this, condition));
			}
		}
		protected virtual void OnResume(Enumerator enumerator) { }
		protected virtual void OnComplete(Enumerator enumerator)
		{
			// Ignores completion reported by any enumerator other than the one currently running,
			// so a replaced run cannot end its successor.
			if (this.enumerator == enumerator)
			{
				End(ActionCondition.Complete);
				if (onComplete != null) { onComplete(); }
				if (autoDelete) { Destroy(this); }
			}
		}
		protected virtual void OnCompletedEvent() { }
		protected virtual void OnCancelledEvent() { }
	}
}
