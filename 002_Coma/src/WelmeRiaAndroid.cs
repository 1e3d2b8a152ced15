/*
 * Forwards each plugin call to a static method of one Java bridge class through Unity's
 * AndroidJavaClass, passing the arguments through unchanged and returning nothing. One class
 * handle is created by the constructor and reused by every method; the methods make no checks of
 * their own.
 */
using UnityEngine;

namespace Coma
{
    public class WelmeRiaAndroid : IWelmeRiaPlugin
    {
        /// <summary>
        /// Kept for the lifetime of the instance and not disposed in this class.
        /// </summary>
        AndroidJavaClass javaClass;

        public WelmeRiaAndroid()
        {
            if (javaClass == null)
                javaClass = new AndroidJavaClass("com.bratabex.cmm.WelmeRiaBridge");
        }

        public void Init()
        {
            // Each string must match a static method name on the Java class exactly, or the call
            // fails at runtime.
            javaClass.CallStatic("Init");
        }

        public void RequestServerAddress()
        {
            javaClass.CallStatic("RequestServerAddress");
        }

        public void LoginStart(bool autoLogin)
        {
            javaClass.CallStatic("LoginStart", autoLogin);
        }

        public void LoginSuccess(string uid, string oid, string token)
        {
            javaClass.CallStatic("LoginSuccess", uid, oid, token);
        }

        public void LoginFailed()
        {
            javaClass.CallStatic("LoginFailed");
        }

        public void LoginFinish(string serverID, string serverName)
        {
            javaClass.CallStatic("LoginFinish", serverID, serverName);
        }

        public void Logout()
        {
            javaClass.CallStatic("Logout");
        }

        public void UpdateGameInfo(string roleID, string roleName, string roleLevel, int vipLevel, int balance)
        {
            // roleLevel is sent as a string while vipLevel and balance are sent as ints, so the
            // Java method's parameter types must match this order and these types.
            javaClass.CallStatic("UpdateGameInfo", roleID, roleName, roleLevel, vipLevel, balance);
        }

        public void ShowFloatWindow(bool show)
        {
            javaClass.CallStatic("ShowFloatWindow", show);
        }

        public void RequestGoodsList()
        {
            javaClass.CallStatic("RequestGoodsList");
        }

        public void CashierDesk(string goodsID, string pushInfo)
        {
            // pushInfo arrives already base64-encoded from WelmeRiaSDK.CashierDesk.
            javaClass.CallStatic("CashierDesk", goodsID, pushInfo);
        }

        public void GameEventLog(string eventID)
        {
            javaClass.CallStatic("GameEventLog", eventID);
        }

        public void UserSupport()
        {
            javaClass.CallStatic("UserSupport");
        }

        public void Quit()
        {
            javaClass.CallStatic("Quit");
        }
    }
}
