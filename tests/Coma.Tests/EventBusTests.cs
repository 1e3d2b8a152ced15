// Event bus: EventManager's delivery and removal, LanManager's relay filter, EventSerializeHelper's allow-list.
using System;
using System.Runtime.Serialization;
using Coma.Game;
using Coma.Game.Event;
using Coma.OutGame;
using Coma.Utility;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class EventBusTests
	{
		/// <summary>
		/// Counts in readies each ReadyStart it hears; it derives from ZENMETORContainerBase so
		/// that destroying its GameObject removes its listeners.
		/// </summary>
		class Screen : ZENMETORContainerBase
		{
			public int readies;
			public void Listen() { EventManager.Add<ReadyStart>(OnReadyStart); }
			void OnReadyStart(ReadyStart data) { readies++; }
		}

		[Fact]
		public void ListenerGetsItsOwnEventUntilRemoved()
		{
			Screen screen = new GameObject("screen").AddComponent<Screen>();
			screen.Listen();
			int intros = 0;
			// The delegate is kept in a variable because Remove must be given this same instance.
			EventManager.Handler<IntroStart> onIntro = data => intros++;
			EventManager.Add(onIntro);

			EventManager.Send<ReadyStart>();
			EventManager.Send(new IntroStart());
			// Each event reaches only the handler for its own type, so one send of each gives (1,
			// 1).
			Assert.Equal((1, 1), (screen.readies, intros));

			// By handler, and by listener: ZENMETORContainerBase.OnDestroy removes all of the screen's.
			EventManager.Remove(onIntro);
			UnityEngine.Object.DestroyImmediate(screen.gameObject);
			EventManager.Send<ReadyStart>();
			EventManager.Send(new IntroStart());
			// The counts stay at (1, 1), so neither handler ran after its removal.
			Assert.Equal((1, 1), (screen.readies, intros));
		}

		[Fact]
		public void RelayDeliversOnlySyncedEvents()
		{
			// The RPC needs a running network peer, so a server is started here and disconnected
			// in the finally block below.
			UnityEngine.Network.InitializeServer(2, 8888, false);
			LanManager lan = Singleton<LanManager>.Instance;
			string[] path = null;
			int readies = 0;
			EventManager.Handler<ChangeModeState> onState = data => path = data.path;
			EventManager.Handler<ReadyStart> onReady = data => readies++;
			EventManager.Add(onState);
			EventManager.Add(onReady);
			try
			{
				// Both events arrive through the same RPC, named by full type name with a JSON
				// body; the asserts show ChangeModeState delivered and ReadyStart dropped.
				lan.networkView.RPC("RPC_GameEvent", RPCMode.All, typeof(ChangeModeState).FullName, JsonUtil.ToJsonString(new ChangeModeState(new[] { "Play" }), Formatting.None));
				lan.networkView.RPC("RPC_GameEvent", RPCMode.All, typeof(ReadyStart).FullName, "{}");
			}
			finally
			{
				// Removing and disconnecting in finally keeps a failed RPC from leaving handlers
				// or a server behind for later tests.
				EventManager.Remove(onState);
				EventManager.Remove(onReady);
				UnityEngine.Network.Disconnect();
			}
			Assert.Equal(new[] { "Play" }, path);
			Assert.Equal(0, readies);
		}

		// No event type is binary-serializable as written (CreateAmmo.Order and CameraShake.owner lack
		// [Serializable]), so the round trip carries the actor reference that events hold.
		[Fact]
		public void SerializeHelperRoundTripsAnActorIdAndRefusesOtherTypes()
		{
			ID<Actor> sender = "hero";
			ID<Actor> copy = (ID<Actor>)EventSerializeHelper.Deserialize(EventSerializeHelper.Serialize(sender));
			Assert.Equal("hero", copy.id);

			// The tuple serializes, but Deserialize refuses its type.
			string outside = EventSerializeHelper.Serialize(Tuple.Create(1, 2));
			Assert.Throws<SerializationException>(() => EventSerializeHelper.Deserialize(outside));
		}
	}
}
