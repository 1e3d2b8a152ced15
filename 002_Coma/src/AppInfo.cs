/*
 * Static helpers that read app metadata from a Java-side class through Unity's Android bridge, and
 * open store pages. Each method creates a short-lived AndroidJavaClass, calls one static Java
 * method and disposes the handle. If the bridge throws, as it does where no Android runtime
 * exists, the getters return a fixed fallback and the store openers do nothing, so callers never
 * see the exception.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Coma
{
    public class AppInfo
    {
        private const string JavaClassName = "com.bratabex.cmm.AppInfo";

        /// <summary>
        /// 플랫폼이름
        /// </summary>
        /// <returns></returns>
        public static string GetPlatformName()
        {
            // Returns a constant whatever the device is; PatchScene compares it to "android" to
            // choose the first entry of a ';'-separated version list.
            return "android";
        }

        public static string GetPublisherID()
        {
            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass(JavaClassName))
                {
                    return cls.CallStatic<string>("GetPublisherID");
                }
            }
            catch
            {
                // Fallback used when the Java call fails, for example in the editor.
                return "dev";
            }
        }

        public static string GetChannelID()
        {
            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass(JavaClassName))
                {
                    return cls.CallStatic<string>("GetChannelID");
                }
            }
            catch
            {
                return "dev";
            }
        }

        public static string GetClientVersion()
        {
            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass(JavaClassName))
                {
                    return cls.CallStatic<string>("GetClientVersion");
                }
            }
            catch
            {
                // This fallback parses to 0 in PatchScene.GetMajorMinorVersion, so any required
                // version with a nonzero major or minor (e.g. "1.2" gives 65538) makes the client
                // look outdated.
                return "0.0.0.0";
            }
        }
        
        /// <summary>
        /// 스토어에서 앱 상세페이지 열기
        /// </summary>
        public static void OpenAppStoreDetail()
        {
            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass(JavaClassName))
                {
                    cls.CallStatic("OpenAppStoreDetail");
                }
            }
            catch
            {
                // Android app store not supported (on Editor)
            }
        }

        public static void OpenAppStoreDeveloper(string developerPageAddress)
        {
            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass(JavaClassName))
                {
                    // The address is passed to Java unchanged as the only argument.
                    cls.CallStatic("OpenAppStoreDeveloper", developerPageAddress);
                }
            }
            catch
            {
                // Android app store not supported (on Editor)
            }
        }
    }
}
