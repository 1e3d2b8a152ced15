namespace Coma.OutGame
{
    /// <summary>
    /// A friend from the messenger's friend list, as the publisher SDK reports it.
    /// </summary>
    public class KakaoFriend
    {
        public string uuid;
        public int userId;
        public string profileNickName;
        public string profileThumbnailImage;
    }
}
