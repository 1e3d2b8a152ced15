using System.Security.Cryptography;

namespace CommonDataClass
{
    // 쇼핑몰에서 반환하는 구매결과 데이터
    public sealed class ReceiptInfo
    {
        public string store;            // 스토어
        public string channel;          // 마켓
        public string payload;          // e.g. 개발자페이로드
        public string orderid;          // e.g. 구글 orderID
        public string packagename;      // 패키지명
        public string productid;        // 상품ID
        public long purchasetime;       // 결제시간
        public int purchasestate;       // e.g. 0: 구매, 1: 구매 취소, 2: 보류 중(결제수단이아직확인되지않음)
        public int consumptionstate;    // e.g. 0: 미소비, 1: 소비
        public string purchasetoken;    // e.g. token
        public string purchase_dataJSON;  // e.g. JSON of receipt.
        /// <summary>
        /// base64로 인코딩된 영수증 서명입니다.
            /// 서명을 만드는데 사용된 알고리즘은 RSASSA-PKCS1-v1_5입니다.
            /// </summary>
        public string signatureString;  // e.g. base64 of 서명      
        public string purchasedate;     // e.g. 결제날짜
        public string purchasetxid;     // e.g. transaction ID(T Store)
        public string paymentseq;       // e.g. 이니시스결제번호(U Store)
        public string nonce;            // e.g. 암호화용변수(U Store)
        public double goodsPrice;       // e.g. 결제금액
        public int goodsnumber;         // e.g. 수량

        /// <summary>
        /// A new receipt gets the same starting values as one reset for reuse, with no null
        /// strings.
        /// </summary>
        public ReceiptInfo() { Clear(); }

        /// <summary>
        /// 영수증을 초기화합니다.
        /// </summary>
        public void Clear()
        {
            // Text fields reset to empty rather than null, so they can be read without null
            // checks.
            store = string.Empty;
            channel = string.Empty;
            payload = string.Empty;
            orderid = string.Empty;
            packagename = string.Empty;
            productid = string.Empty;
            purchasetime = 0;
            // -1 lies outside the store states listed above, so a cleared receipt never reads as
            // purchased (0) before real data arrives.
            purchasestate = -1;
            // Likewise, -1 keeps a cleared receipt from looking unconsumed (0).
            consumptionstate = -1;
            purchasetoken = string.Empty;
            purchase_dataJSON = string.Empty;
            signatureString = string.Empty;
            purchasedate = string.Empty;
            purchasetxid = string.Empty;
            paymentseq = string.Empty;
            nonce = string.Empty;
            goodsPrice = 0;
            goodsnumber = 0;
        }
    }
}
