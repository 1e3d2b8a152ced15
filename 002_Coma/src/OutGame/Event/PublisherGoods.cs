namespace Coma.OutGame.Event
{
    /// <summary>
    /// One store product as the publisher SDK lists it, joined with the Shop table row sid.
    /// </summary>
    public class PublisherGoods
    {
        public int sid;
        public string goodsId;
        public string goodsRegisterId;
        public string goodsName;
        public string goodsDescribe;
        public string goodsIcon;
        public string goodsPrice;
        public string goodsNumber;
    }
}
