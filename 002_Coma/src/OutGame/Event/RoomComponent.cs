/*
 * Defines event payload structs for wifi host discovery and room player changes, each carrying a
 * player identifier or host info.
 */
namespace Coma.OutGame.Event
{

    /// <summary>
    /// The three host events carry the same HostInfo value, so only the struct type tells add,
    /// update and delete apart.
    /// </summary>
    public struct WifiHostAdd : EventData
    {
        public Wifi.HostInfo info;
    }

    public struct WifiHostUpdate : EventData
    {
        public Wifi.HostInfo info;
    }

    public struct WifiHostDelete : EventData
    {
        public Wifi.HostInfo info;
    }

    public struct RoomPlayerConnected : EventData
    {
        public string guid;
    }

    public struct RoomPlayerReady : EventData
    {
        public string playerGUID;
        public bool ready;
    }

    public struct RoomPlayerExit : EventData
    {
        public string playerGUID;
    }

    public struct RoomPlayerDisconnected : EventData
    {
        public string guid;
    }

    public struct RoomChangeMaster : EventData
    {
        public int slotIndex;
        public RoomManager.SlotInfo slotInfo;
    }
}
