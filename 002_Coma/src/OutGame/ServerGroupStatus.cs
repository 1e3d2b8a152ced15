namespace Coma.UI.Component
{
    /// <summary>
    /// A server group's status in the server list (ServerInfo.status); only ACTIVE can be chosen.
    /// </summary>
    public enum ServerGroupStatus
    {
        FAILURE = 0,
        ACTIVE = 1,
        MAINTAINANCE = 2,
    }

    /// <summary>
    /// How crowded an active server group is (ServerInfo.congestion).
    /// </summary>
    public enum ServerGroupCongestion
    {
        Normal = 0,
        Heavy = 1,
        Full = 2,
    }

    /// <summary>
    /// Names the player in debug logs sent from this device.
    /// </summary>
    public static class DebugLogUploader
    {
        public static string nickname;
    }
}
