using CommonDataClass;

namespace Coma.OutGame.Friend
{
    /// <summary>
    /// Invitation result codes the SDK reports (negative, as the messenger gives them); the text
    /// of each is Error.Kakao.&lt;code&gt;.
    /// </summary>
    public enum KakaoErrorCode
    {
        InvitationComplete = -531,
        OverDailyInvitationLimit = -532,
    }

    /// <summary>
    /// GlobalValueTable rows the friend screens read.
    /// </summary>
    public enum GlobalID
    {
        FINVITATION_POINT = (int)GlobalValueType.KAKAO_ONE_INVITE_REWARD,
    }
}
