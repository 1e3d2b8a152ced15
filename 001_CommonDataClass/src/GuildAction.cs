/*
 * Codes for guild operations: force quit, join permit, property change, rank delegations,
 * join-request list.
 */
namespace CommonDataClass
{
    public enum GuildAction
    { 
        ForceQuit = 1,
        JoinPermit = 2,
        PropertyChange = 3,
        DelegationMaster = 4,
        DelegationSubmaster = 5,
        DelegationElder = 6,
        GuildInfo_JoinReqList = 7 // 가입신청 리스트 요청
    }
}
