/*
 * Wraps an IEnumerator so Unity can run it as a coroutine while adding pause, stop and completion
 * states with lifecycle callbacks; Action starts it with StartCoroutine and listens to onResume
 * and onComplete. State starts at Play, the enum's zero value, so stepping begins as soon as the
 * coroutine runs.
 */
using System.Collections;

namespace Coma
{
	public class Enumerator : IEnumerator
	{
		public enum State
		{
			Play = 0,
			Pause,
			Stop,
			Complete,
		}
		public delegate void Callback(Enumerator enumerator);
		private State state;

		private IEnumerator enumerator;
		private Timer0 timer = Timer0.Create();
		private bool next = true;

		public Callback onPlay;
		public Callback onPause;
		public Callback onResume;
		public Callback onStop;
		public Callback onComplete;

		public IEnumerator commands => enumerator;

		public Enumerator(IEnumerator enumerator)
		{
			this.enumerator = enumerator;
		}
		public Enumerator(IEnumerator enumerator, Callback onPlay, Callback onPause, Callback onResume, Callback onStop, Callback onComplete)
		{
			this.enumerator = enumerator;
			this.onPlay = onPlay;
			this.onPause = onPause;
			this.onResume = onResume;
			this.onStop = onStop;
			this.onComplete = onComplete;
		}

		public object Current => enumerator.Current;
		public float delta => timer.delta;
		public bool playing => state == State.Play;
		public bool pausing => state == State.Pause;
		public bool stopped => state == State.Stop;
		public bool completed => state == State.Complete;
		public void Reset()
		{
			enumerator.Reset();
		}

		public void Play()
		{
			// No effect while already playing, which includes a freshly constructed instance.
			if (state != State.Play)
			{
				if (timer != null) { timer.Reset(); }
				if (state == State.Pause)
				{
					Reset();
					state = State.Play;
					if (onResume != null) { onResume(this); }
				}
				else
				{
					state = State.Play;
					if (onPlay != null) { onPlay(this); }
				}
			}
		}
		public void Pause(float time)
		{
			if (state == State.Play)
			{
				state = State.Pause;
				if (timer != null) { timer.delay = time; }
				if (onPause != null) { onPause(this); }
			}
		}
		public void Stop()
		{
			if (state == State.Play || state == State.Pause)
			{
				state = State.Stop;
				if (onStop != null) { onStop(this); }
			}
		}
		
		/// <summary>
		/// While paused the coroutine keeps yielding without stepping the body until timer.delay is
		/// no longer positive, then resumes. If the body stops this enumerator during its own step
		/// the coroutine ends at once; a body that finishes while in Play marks Complete and fires
		/// onStop, then onComplete.
		/// </summary>
		public bool MoveNext()
		{
			if (state == State.Pause)
			{
				if (timer != null && timer.delay > 0) { return true; }
				state = State.Play;
				if (onResume != null) { onResume(this); }
			}
			
			if (state == State.Play)
			{
				next = enumerator.MoveNext();
				if (state == State.Play)
				{
					if (!next)
					{
						state = State.Complete;
						if (onStop != null) { onStop(this); }
						if (onComplete != null) { onComplete(this); }
					}
				}
				else if (state == State.Stop)
				{
					next = false;
				}
			}
			return next;
		}
	}
}
