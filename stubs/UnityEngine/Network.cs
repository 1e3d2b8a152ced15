// Stands in for Unity's legacy networking (Network, NetworkView, [RPC], ...): loopback only, this player is the one peer.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Network
	{
		static int lastViewId;

		public static NetworkPeerType peerType { get; private set; }
		public static string incomingPassword { get; set; } = "";
		public static NetworkLogLevel logLevel { get; set; }
		public static float sendRate { get; set; } = 15f;
		public static NetworkPlayer player => new NetworkPlayer { guid = "0", ipAddress = "127.0.0.1", externalIP = "127.0.0.1", port = serverPort, externalPort = serverPort };
		static int serverPort;

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			peerType = NetworkPeerType.Server;
			serverPort = listenPort;
			Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}
		// No other player can be reached, so connecting fails as it would with nobody listening.
		public static NetworkConnectionError Connect(string IP, int remotePort, string password)
		{
			Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}
		public static void Disconnect()
		{
			if (peerType == NetworkPeerType.Disconnected)
				return;
			peerType = NetworkPeerType.Disconnected;
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}
		public static NetworkViewID AllocateViewID() => new NetworkViewID { id = ++lastViewId };
		public static void DestroyPlayerObjects(NetworkPlayer playerID) { }
		public static void RemoveRPCs(NetworkPlayer playerID) { }
		public static bool isServer => peerType == NetworkPeerType.Server;
		// No other player is ever connected, so there is nobody to close.
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }

		internal static void Reset()
		{
			peerType = NetworkPeerType.Disconnected;
			lastViewId = serverPort = 0;
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
				Host.Send(mb, message, args);
		}
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID;
		/// <summary>
		/// Always true here, unlike Unity, where it is true only on the player that owns the view.
		/// </summary>
		public bool isMine => true;

		// Runs the [RPC] methods of this object's scripts when the mode includes this player.
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered || mode == RPCMode.Server && Network.peerType == NetworkPeerType.Client)
				return;
			foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = null;
				for (Type t = mb.GetType(); m is null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPC), false));
				if (m is not null)
					Host.Send(mb, name, m.GetParameters().Length > args.Length ? args.Append(new NetworkMessageInfo { sender = Network.player }).ToArray() : args);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	public enum NetworkLogLevel { Off, Informational, Full = 3 }

	public struct NetworkPlayer
	{
		public string guid, ipAddress, externalIP;
		public int port, externalPort;
	}

	public struct NetworkViewID
	{
		internal int id;

		public static NetworkViewID unassigned => new NetworkViewID();
		public static bool operator ==(NetworkViewID a, NetworkViewID b) => a.id == b.id;
		public static bool operator !=(NetworkViewID a, NetworkViewID b) => a.id != b.id;
		public override bool Equals(object other) => other is NetworkViewID v && v.id == id;
		public override int GetHashCode() => id;
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	public class BitStream
	{
		public bool isWriting { get; internal set; }
		/// <summary>
		/// Both overloads are empty, so nothing is written or read and the value is left unchanged,
		/// unlike Unity's BitStream, which writes the value when writing and replaces it with the
		/// received one when reading.
		/// </summary>
		public void Serialize(ref Vector3 value) { }
		public void Serialize(ref Quaternion value) { }
	}
}
