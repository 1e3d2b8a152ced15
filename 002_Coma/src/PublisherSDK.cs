using System.Collections.Generic;
using Coma.OutGame.Event;

namespace Coma
{
    /// <summary>
    /// The publisher SDK of this build, chosen once by AppInfo's publisher ID: "cyou" runs
    /// WelmeRiaSDK, every other ID ("dev" off device) the development DevDummySDK.
    /// </summary>
    public static class PublisherSDK
    {
        static IPublisherSDK instance;

        /// <summary>
        /// The store's goods, rebuilt by the SDK each time the goods list arrives.
        /// </summary>
        public static List<PublisherGoods> goodsList = new List<PublisherGoods>();

        public static IPublisherSDK Instance
        {
            get
            {
                if (instance == null)
                {
                    if (AppInfo.GetPublisherID() == "cyou")
                        instance = Singleton<WelmeRiaSDK>.Instance;
                    else
                        instance = Singleton<DevDummySDK>.Instance;
                }
                return instance;
            }
        }
    }
}
