// Stand-in for the Google Analytics tracker (an outside service): it only logs what it would send.
namespace Coma.OutGame
{
    public static class GoogleAnalytics
    {
        public static void SendScreen(string screenName)
        {
            UnityEngine.Debug.Log("[GoogleAnalytics] screen " + screenName);
        }

        public static void SendStep(string step)
        {
            UnityEngine.Debug.Log("[GoogleAnalytics] step " + step);
        }
    }
}
