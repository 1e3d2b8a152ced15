namespace Coma
{
    /// <summary>
    /// The native side of WelmeRiaSDK; WelmeRiaAndroid forwards each call to the Java bridge.
    /// </summary>
    public interface IWelmeRiaPlugin
    {
        void Init();
        void RequestServerAddress();
        void LoginStart(bool autoLogin);
        void LoginSuccess(string uid, string oid, string token);
        void LoginFailed();
        void LoginFinish(string serverID, string serverName);
        void Logout();
        void UpdateGameInfo(string roleID, string roleName, string roleLevel, int vipLevel, int balance);
        void RequestGoodsList();
        void CashierDesk(string goodsID, string pushInfo);
        void GameEventLog(string eventID);
        void UserSupport();
        void Quit();
    }
}
