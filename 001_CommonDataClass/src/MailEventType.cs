namespace CommonDataClass
{
    /// <summary>
    /// Mail events: 1 to 4 are ways mail is received, 5 to 7 are later actions on it.
    /// </summary>
    public enum MailEventType
    {
        NONE = 0,
        RECEIVE_CASH_PAYMENT = 1,   // 캐시 상품 결제 보상
        RECEIVE_INVENTORY_FULL = 2, // 인벤토리 꽉참으로 인한 보상
        RECEIVE_ADMIN = 3,          // 어드민 툴로 지급
        RECEIVE_SETTINGS = 4,       // 기타 사유로 지급
        READ = 5,                   // 메일 읽음
        READ_AND_GET_ATTECHMENT = 6,// 메일 읽고 첨부파일 받음
        DELETE_EXPIRED = 7,         // 보상 수령 만료 . 최대 보관 기간 만료 . 자동으로 지워짐.

        /// <summary>
        /// One past the last event, usable as a bound.
        /// </summary>
        MAX_VALUE = 8,

    }

}
