/*
 * Holds event menu and modal popup enums plus a payload raised when a texture download finishes.
 */
namespace Coma.OutGame.Event
{
    using UnityEngine;

    public enum EventMenuType
    {
        /// <summary>
        /// None is -1, so LevelUp gets 0 and each later member counts up by one, ending with
        /// CashCharge at 10.
        /// </summary>
        None = -1,
        LevelUp,
        Gunshot,
        Lottery,
        ServerOpenFund,
        NConnect,
        KeepConnect,
        VIPPackageDisposable,
        VIPPackageRepeatable,
        HotSale,
        CashConsume,
        CashCharge
    }

    public enum ModalPopUpType
    {
        ItemAcquire,
        ItemGrowthOrEnchant,
        MasterParts,
        CommonParts,
    }

    public struct DownloadTextureFinish : EventData
    {
        public string url;
        public Texture2D texture;
    }
}
