/*
 * Event codes for warrior perform: confirm request, slot unlock, complete reward, send and cancel
 * send; MAX_VALUE 6 bounds them.
 */
namespace CommonDataClass
{
    public enum WarriorPerformEventType
    {
        NONE = 0,
        CONFIRM_REQ = 1,            // 증표요청
        UNLOCK_SLOT = 2,            // 슬롯해금
        GET_COMPLETE_REWARD = 3,    // 완료보상획득
        SEND = 4,                   // 파견
        CANCEL_SEND = 5,            // 파견취소

        MAX_VALUE = 6                
    }

}
