/*
 * Static event bus keyed by type: handlers are registered for an event type T and Send invokes
 * those registered for exactly that type, so a handler for a base type does not receive derived
 * events. Each type's handlers form one multicast delegate, and an entry is dropped once Remove
 * takes its last handler away. Send also forwards each local event to LanManager unless it came
 * from the remote side. Action and Dialog call Remove(this) from OnDestroy to detach all their
 * handlers at once.
 */
using System;
using System.Collections.Generic;

namespace Coma
{
	public class EventManager
	{
		public delegate void Handler<T>(T data);
		/// <summary>
		/// The non-generic base lets one dictionary hold every Callback&lt;T&gt; and lets
		/// Remove(object) inspect handlers without knowing T.
		/// </summary>
		private abstract class Callback
		{
			public abstract bool empty { get; }
			public abstract Delegate[] invocations { get; }
			public abstract void Remove(Delegate invocation);
		}
		private class Callback<T> : Callback
		{
			public Handler<T> handler;
			public override bool empty => handler == null;
			public override Delegate[] invocations => handler.GetInvocationList();
			public override void Remove(Delegate invocation)
			{
				Handler<T> typedInvocation = invocation as Handler<T>;
				if (typedInvocation != null) { handler -= typedInvocation; }
			}
		}

		private static Dictionary<Type, Callback> callbacks = new Dictionary<Type, Callback>();

		/// <summary>
		/// Replaces the table, dropping every registered handler.
		/// </summary>
		public static void Clear()
		{
			callbacks = new Dictionary<Type, Callback>();
		}
		public static void Add<T>(Handler<T> handler)
		{
			Callback<T> callback = null;
			Type type = typeof(T);

			if (callbacks.ContainsKey(type))
			{
				callback = callbacks[type] as Callback<T>;
			}
			else
			{
				callback = new Callback<T>();
				callbacks.Add(type, callback);
			}

			if (callback != null)
			{
				callback.handler += handler;
			}
		}
		public static void Remove<T>(Handler<T> handler)
		{
			Type type = typeof(T);
			if (callbacks.ContainsKey(type))
			{
				Callback<T> callback = callbacks[type] as Callback<T>;
				if (callback != null)
				{
					callback.handler -= handler;
					if (callback.handler == null)
					{
						callbacks.Remove(type);
					}
				}
			}
		}
		/// <summary>
		/// Matches each invocation's Target against the listener, so static handlers are never
		/// removed this way. Removals are collected and applied after each scan, and emptied
		/// entries are deleted after the loop, because the dictionary cannot change while it is
		/// being enumerated.
		/// </summary>
		public static void Remove(object listener)
		{
			if (listener != null)
			{
				List<Type> removalKeys = new List<Type>();
				using (Dictionary<Type, Callback>.Enumerator enumerator = callbacks.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Callback value = enumerator.Current.Value;
						if (value != null)
						{
							Delegate[] invocations = value.invocations;
							if (invocations != null)
							{
								List<KeyValuePair<Callback, Delegate>> removals = new List<KeyValuePair<Callback, Delegate>>();
								for (int i = 0; i < invocations.Length; ++i)
								{
									Delegate invocation = invocations[i];
									if (invocation != null && invocation.Target != null && invocation.Target.Equals(listener))
									{
										removals.Add(new KeyValuePair<Callback, Delegate>(value, invocation));
									}
								}
								for (int i = 0; i < removals.Count; ++i)
								{
									KeyValuePair<Callback, Delegate> removal = removals[i];
									removal.Key.Remove(removal.Value);
								}
							}
							if (value.empty) { removalKeys.Add(enumerator.Current.Key); }
						}
					}
				}
				for (int i = 0; i < removalKeys.Count; ++i)
				{
					Type key = removalKeys[i];
					callbacks.Remove(key);
				}
			}
		}
		public static void Send<T>(T data = default(T), bool fromRemote = false)
		{
			Type type = typeof(T);
			if (callbacks.ContainsKey(type))
			{
				Callback<T> callback = callbacks[type] as Callback<T>;
				if (callback != null && callback.handler != null) { callback.handler(data); }
			}
			
			// fromRemote marks an event received from the network, so it is dispatched locally but
			// not sent back out.
			if(!fromRemote) 
				Singleton<Game.LanManager>.Instance.SendGameEvent<T>(data);
		}

		public static void Log()
		{
			using (Dictionary<Type, Callback>.Enumerator enumerator = callbacks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Callback value = enumerator.Current.Value;
					if (value != null)
					{
						Delegate[] delegates = value.invocations;
					}
				}
			}
		}
	}
}
