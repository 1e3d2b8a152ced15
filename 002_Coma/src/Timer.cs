/*
 * Provides scaled, delayable game timers that drive progress views and repeating ticks, plus a
 * simpler standalone timer registry. A Timer is built through Create and based on
 * References<Timer>, and it advances only while playing. Each Update scales the frame delta,
 * spends it first on any pending delay, and then passes the remainder to its TimerViews and
 * TimerTicks. A TimerView tracks elapsed time and progress toward a length, and a TimerTick raises
 * interval callbacks up to a count. TimerManager.Update steps the global timer and each tracked
 * timer that is not null. Timer0 and TimerManager0 keep a separate list of timers that only
 * accumulate scaled time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Coma
{
	public class TimerView
	{
		private Values values = new Values();
		public TimerView(object id, float length)
		{
			// The id is held weakly so a view does not keep its owner alive. Once the owner is
			// collected, id reads null and Timer.UpdateViews drops the view.
			values.id = new WeakReference(id);
			values.length = length;
		}
		public object id { get { return values.id.Target; } }
		public float elapsed { get { return values.elapsed; } }
		public float delta { get { return values.delta; } }
		public float length { get { return values.length; } }
		public float unit { get { return values.unit; } }
		public void Reset()
		{
			values.elapsed = 0;
			values.delta = 0;
			values.unit = 0;
		}
		public void Update(float delta)
		{
			values.elapsed += delta;
			values.delta = delta;
			// With a length of zero, which is the AddView default, unit stays 0 and only elapsed
			// grows.
			if (values.length > 0)
			{
				// Example: a length of 4 after three updates of 0.5 gives elapsed 1.5 and unit
				// 0.375. The value is not capped at 1.
				values.unit = values.elapsed / values.length;
			}
		}
		private class Values
		{
			public WeakReference id;
			public float elapsed;
			public float delta;
			public float length;
			public float unit;
		}
	}
	public delegate void TimerTickHandler(TimerTick tick);

	public class TimerTick
	{
		public TimerTickHandler onInterval;
		public TimerTickHandler onComplete;
		private Values values = new Values();
		public TimerTick(object id, float interval, int count)
		{
			values.id = id;
			values.interval = interval;
			values.count = count;
		}
		public object id { get { return values.id; } }
		public float interval { get { return values.interval; } }
		public int count { get { return values.count; } }
		public float elapsed { get { return values.elapsed; } }
		public int counted { get { return values.counted; } }
		public bool complete { get { return values.complete; } }
		public void Reset()
		{
			values.elapsed = 0;
			values.counted = 0;
		}
		public bool Update(float delta)
		{
			values.elapsed += delta;
			// The comparison is strictly greater, so an elapsed exactly equal to the interval
			// waits for a later update. A large delta fires several intervals in one call; for
			// example, interval 1 and elapsed 2.5 fire twice and keep 0.5.
			while (values.elapsed > values.interval)
			{
				values.elapsed -= values.interval;
				values.counted++;
				if (onInterval != null) onInterval(this);
				// A count of zero or less repeats forever. Otherwise Update returns true on the
				// final interval, and the owning Timer then removes this tick.
				if (values.count > 0 && values.counted == values.count)
				{
					values.complete = true;
					if (onComplete != null) onComplete(this);
					return true;
				}
			}
			return false;
		}
		private class Values
		{
			public object id;
			public float interval;
			public int count;
			public float elapsed;
			public int counted;
			public bool complete;
		}
	}
	public class Timer : References<Timer>.Unit
	{
		private Values values = new Values();
		private List<TimerView> views;
		private List<TimerTick> ticks;
		private Timer(object owner) : base(owner) { }
		public bool playing { get { return values.state == State.Play; } }
		public bool paused { get { return values.state == State.Pause; } }
		public float scale { get { return values.scale; } set { values.scale = value; } }
		public float elapsed { get { return values.elapsed; } }
		public float delta { get { return values.delta; } }
		public float delay { get { return values.delay; } }
		public static Timer Create(object owner, bool autoPlay = false)
		{
			Timer timer = new Timer(owner);
			if (autoPlay)
			{
				timer.Play();
			}
			return timer;
		}
		public void Play()
		{
			// Play on an already playing timer does nothing. Starting from Stop or Pause resets
			// elapsed, delay, views and ticks.
			if (values.state != State.Play)
			{
				values.state = State.Play;
				Reset();
			}
		}
		public void Delay(float delay)
		{
			values.delay = delay;
		}
		public void Pause(bool pause)
		{
			// Only Play to Pause and Pause to Play change state here, so a stopped timer ignores
			// Pause, and resuming this way keeps elapsed.
			if (values.state == State.Play && pause)
			{
				values.state = State.Pause;
			}
			else if (values.state == State.Pause && !pause)
			{
				values.state = State.Play;
			}
		}
		public void Stop()
		{
			if (values.state != State.Stop)
			{
				values.state = State.Stop;
			}
		}
		public void Reset()
		{
			values.elapsed = 0;
			values.delta = 0;
			// Reset clears any pending delay, so a Delay set before Play starts the timer is lost.
			values.delay = 0;
			if (views != null)
			{
				for (int i = 0; i < views.Count; i++) views[i].Reset();
			}
			if (ticks != null)
			{
				for (int i = 0; i < ticks.Count; i++) ticks[i].Reset();
			}
		}
		public void Update(float delta)
		{
			if (values.state != State.Play) return;
			delta *= values.scale;
			// The delay absorbs scaled time before elapsed grows. Example: scale 2, a frame of 0.1
			// and a delay of 0.15 give a scaled 0.2, a delta of 0.05 and a remaining delay of 0.
			values.delta = Mathf.Max(delta - values.delay, 0);
			values.delay = Mathf.Max(values.delay - delta, 0);
            values.elapsed += values.delta;
			UpdateViews(values.delta);
			UpdateTicks(values.delta);
		}
		private void UpdateViews(float delta)
		{
			if (views == null) return;
			for (int i = 0; i < views.Count; i++)
			{
				// invalidated.
				if (views[i].id == null)
				{
					views.RemoveAt(i--);
					Log();
					continue;
				}
				views[i].Update(delta);
			}
		}
		private void UpdateTicks(float delta)
		{
			if (ticks == null) return;
			// The loop runs over a copy because tick callbacks may add or remove ticks. Contains
			// skips ticks removed earlier in this pass, and the null checks cover a callback that
			// calls RemoveAllTicks.
			List<TimerTick> current = new List<TimerTick>(ticks);
			for (int i = 0; i < current.Count; i++)
			{
				if (ticks == null || !ticks.Contains(current[i])) continue;
				if (current[i].Update(delta) && ticks != null)
				{
					ticks.Remove(current[i]);
				}
			}
			// Dropping the empty list lets UpdateTicks return early until AddTick creates a new
			// one.
			if (ticks != null && ticks.Count == 0) ticks = null;
		}
		public TimerView AddView(object id)
		{
			return AddView(id, 0);
		}
		public TimerView AddView(object id, float length)
		{
			if (views == null) views = new List<TimerView>();
			TimerView view = new TimerView(id, length);
			views.Add(view);
			Log();
			return view;
		}
		public void RemoveView(object id)
		{
			if (views == null) return;
			for (int i = 0; i < views.Count; i++)
			{
				// Ids are compared by reference.
				if (views[i].id == id) views.RemoveAt(i--);
			}
			Log();
			if (views.Count == 0) views = null;
		}
		public void RemoveView(TimerView view)
		{
			if (views != null) views.Remove(view);
			Log();
		}
		public void RemoveAllViews()
		{
			if (views != null) views = null;
			Log();
		}
		public TimerTick AddTick(object id, float interval)
		{
			return AddTick(id, interval, 0);
		}
		public TimerTick AddTick(object id, float interval, int count)
		{
			if (ticks == null) ticks = new List<TimerTick>();
			TimerTick tick = new TimerTick(id, interval, count);
			ticks.Add(tick);
			return tick;
		}
		public void RemoveTick(object id)
		{
			if (ticks == null) return;
			for (int i = 0; i < ticks.Count; i++)
			{
				if (ticks[i].id == id) ticks.RemoveAt(i--);
			}
			if (ticks.Count == 0) ticks = null;
		}
		public void RemoveTick(TimerTick tick)
		{
			if (ticks != null) ticks.Remove(tick);
		}
		public void RemoveAllTicks()
		{
			if (ticks != null) ticks = null;
		}
		public void Log()
		{
		}
		private class Values
		{
			public State state;
			public float elapsed;
			public float delta;
			public float delay;
			public float scale = 1;
		}
		private enum State
		{
			Stop,
			Play,
			Pause,
		}
	}
	public class TimerManager : References<Timer>
	{
		public static object dummy = new object();
		/// <summary>
		/// The global timer is created already playing, so it advances from the first
		/// TimerManager.Update call.
		/// </summary>
		public static Timer global = Timer.Create(dummy, true);
		public static void Update(float delta)
		{
			Collect();
			if (global != null)
			{
				global.Update(delta);
			}
			for (int i = 0; i < elements.Count; i++)
			{
				Timer instance = elements[i].instance;
				// Entries whose instance is null are skipped rather than updated.
				if (instance != null)
				{
					instance.Update(delta);
				}
			}
		}
	}
	public class TimerTest
	{
		private Timer timer;
		private TimerView view;
		private TimerTick tick;
		public void Run()
		{
			timer = Timer.Create(this, true);
			// Scale 2 with a 1-second interval and a count of 4 completes the tick after a little
			// over 2 seconds of unscaled deltas. The Play call below does nothing because Create
			// already started the timer.
			timer.scale = 2;
			timer.Play();
			view = timer.AddView(this);
			tick = timer.AddTick(this, 1, 4);
			tick.onInterval += OnInterval;
			tick.onComplete += OnComplete;
		}
		private void OnInterval(TimerTick tick)
		{
			if (tick.id == this)
			{
			}
		}
		private void OnComplete(TimerTick tick)
		{
			if (tick.id == this)
			{
				timer = null;
			}
		}
	}
	public class Timer0
	{
		private static uint nextGuid = 0;
		private struct Data
		{
			public uint guid;
			public float scale;
			public float time;
			public float delta;
			public float delay;
		}
		private Data data;
		private Timer0()
		{
			// Each instance takes the next id from a static counter and registers itself in
			// TimerManager0 on construction.
			data.guid = nextGuid++;
			Reset();
			TimerManager0.RegisterTimer(this);
		}
		
		public uint guid{	get { return data.guid; } }
		public float scale{	get { return data.scale; } set { data.scale = value; } }
		public float time{ get { return data.time; } }		
		public float delta{	get { return data.delta; } }
		public float delay{	get { return data.delay; } set {data.delay = value; } }
		public static Timer0 Create()
		{
			return new Timer0();
		}
		/// <summary>
		/// While the timer is listed in TimerManager0.timers, that list keeps it reachable, so
		/// Dispose is the call that removes it from updates.
		/// </summary>
		~Timer0()
		{
			TimerManager0.UnregisterTimer(this);
		}
		public void Reset()
		{
			data.scale = 1;
			data.time = 0;
			data.delta = 0;
			data.delay = 0;
		}
		public void Update(float delta)
		{
			delta *= data.scale;
			data.delta = Mathf.Max(delta - data.delay, 0);
			// This is the same delay arithmetic as Timer.Update, but there is no play state, so
			// every registered Timer0 advances.
			data.delay = Mathf.Max(data.delay - delta, 0);
			data.time += data.delta;
		}
		public void Dispose()
		{
			TimerManager0.UnregisterTimer(this);
		}
	}
	public static class TimerManager0
	{
		public static List<Timer0> timers = new List<Timer0>();
		public static void RegisterTimer(Timer0 timer)
		{
			// Contains keeps a timer from being listed twice, and Remove on an absent timer leaves
			// the list unchanged.
			if (!timers.Contains(timer))
			{
				timers.Add(timer);
			}
		}
		public static void UnregisterTimer(Timer0 timer)
		{
			timers.Remove(timer);
		}
		public static void Update(float delta)
		{
			// Every registered timer receives the same frame delta and applies its own scale to
			// it.
			for (int i = 0; i < timers.Count; i++)
			{
				timers[i].Update(delta);
			}
		}
	}
}
