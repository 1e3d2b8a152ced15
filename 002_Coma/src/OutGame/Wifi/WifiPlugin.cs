namespace Coma.OutGame.Wifi
{
    using UnityEngine;
    using Newtonsoft.Json;

    /// <summary>
    /// Bridge to a native Wi-Fi plugin; Final cannot be undone, so Init must succeed again before
    /// any further use.
    /// </summary>
    internal interface INativePlugin
    {
        /// <summary> 초기화 </summary>
        /// <returns>초기화 성공여부. 실패 조건은 WIFI OFF일때.</returns>
        bool Init();


        /// <summary> 파과 (복구 불가) </summary>
        void Final();


        /// <summary>
        /// 이벤트를 발생시킬 게임 오브젝트 이름을 설정합니다.
        /// 해당 게임 오브젝트에서 발신되는 다음 두개의 메소드가 구현되어 있어야 합니다.
        /// [Alert] void OnWifiReceive(string json)
        /// [Alert] void OnWifiDisconnect(string ipKey)
        /// </summary>
        /// <param name="gameObjectName"> 게임 오브젝트 이름</param>
        void SetUnityMsgReceiverName(string gameObjectName);

        /// <summary>
        /// 방송을 다루는 쓰레드가 방송할 JSON정보를 설정합니다.
        /// </summary>
        /// <param name="json">애용</param>
        void SetBroadcastJson(string json);

        /// <summary>
        /// 특정 디바이스에 JSON 전송
        /// </summary>
        /// <param name="ipkey">디바이스 IP 키 값</param>
        /// <param name="json">내용</param>
        void Send(short ipkey, string json);

        /// <summary>쓰레드 허용</summary>
        void EnableThread();


        /// <summary>쓰레드 비허용</summary>
        void DisableThread();
    }

    /// <summary>
    /// Host data sent as JSON; the JsonProperty names are the wire keys, so renaming a field is
    /// harmless but changing a key breaks peers.
    /// </summary>
    public struct HostInfo
    {
        /// <summary> 플레이어 GUID </summary>            
        [JsonProperty("guid")]
        public string playerGUID;

        /// <summary> 계정 닉네임 </summary>
        [JsonProperty("name")]
        public string accountName;

        /// <summary> 계정 레벨 </summary>
        [JsonProperty("level")]
        public int accountLevel;

        /// <summary> 아이콘 ID </summary>
        [JsonProperty("iconID")]
        public int iconID;

        /// <summary> 전용 마스터 수</summary>
        [JsonProperty("masCnt")]
        public int masterCount;

        /// <summary> 접속한 서버의 아이디 </summary>
        [JsonProperty("sid")]
        public string serverID;


        /// <summary> 접속할 호스트의 IP 주소 </summary>
        [JsonProperty("ip")]
        public string ipAddress;
    }

    /// <summary>
    /// Invite answer states; Wait (0) is the default, so an unset value reads as still waiting for
    /// the host.
    /// </summary>
    public enum InviteResponse
    {
        /// <summary> 호스트의 응답을 대기중입니다 </summary>           
        Wait = 0,

        /// <summary>간섭하지 마십시오 </summary>                      
        Ignore = 1,

        /// <summary> 거절합니다.</summary>
        Refuse = 2,

        /// <summary> 수락합니다.</summary>
        Accept = 3,
    }
}
