/*
 * Shows one row of the registered friend list, bound by index into
 * FriendGlobals.kakaoFriendManager.registeredFriendManager. updateScreen fills in the friend's
 * nickname. When gameServerFriendData.sgid is 0 or more, it also shows the level, server name,
 * game nickname and last login; otherwise those fields are blank. It decides between the friend
 * point send button and a countdown by adding one day to fdpointdate and comparing the result with
 * the server's UTC time. Sending friend points writes the server result back into the manager and
 * redraws the row. The profile thumbnail arrives through the DownloadTextureFinish event and is
 * applied only when its URL matches the one this row last requested.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using Coma.Network;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.Utility;

namespace Coma.OutGame.Friend
{
    //순정카카오 친구 관리 아이템
    public class ContentKakaoFriendListItem : ZENMETORContainerBase
    {
        //UI Element
        [Serializable]
        public struct UIElements
        {
            [Tooltip("사진")]
            public UITexture Texture_Face;
            [Tooltip("카카오 이름")]
            public UILabel Label_KakaoName;
            [Tooltip("레벨")]
            public UILabel Label_Level;
            [Tooltip("시간")]
            public UILabel Label_Time;
            [Tooltip("서버 이름")]
            public UILabel Label_Server;
            [Tooltip("계정 이름")]
            public UILabel Label_GameName;
            [Tooltip("우정 포인트 선물 버튼")]
            public UIButton Button_FriendPoint;
            [Tooltip("우정 포인트 남은 시간")]
            public GameObject GameObject_FriendPoint;
            [Tooltip("우정 포인트 남은 시간 텍스트")]
            public UILabel Label_FriendPoint;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// -1 means the row has no data; getData returns null for it.
        /// </summary>
        int index = -1;
        /// <summary>
        /// URL of the pending or current thumbnail request, or null; it filters download events and
        /// is cancelled when the row changes.
        /// </summary>
        string profileThumbnailImage = null;

        void Awake() 
        {
            //---------------------------
            //우정 포인트
            EventDelegate.Set(uiElements.Button_FriendPoint.onClick, delegate {
                // The friend is resolved at click time, so the request goes to the friend
                // currently bound to this row.
                KakaoFriendData data = getData();
                if (data == null)
                    return;

                // The index is captured at click time so the server result is stored for the row
                // that was clicked, even if this item is rebound before the response arrives.
                int capturedIndex = index;
                FriendUILogic.Request_KakaofriendPointSend(data.kakaoFriend.userId, (JObject result) => {
                    // The result object is keyed by the friend's userId as a string; that entry is
                    // handed to updateDataAt for the captured index.
                    FriendGlobals.kakaoFriendManager.registeredFriendManager.updateDataAt(capturedIndex, result[data.kakaoFriend.userId.ToString()]);

                    // This redraws from whatever index the row holds when the callback runs.
                    updateScreen();
                    SceneBase.ShowMessage(Localization.Format("UI.Friend.Friend.SendFriendPoint.Success2", data.kakaoFriend.profileNickName), MessageBox.Type.OK, null);
                });
            });//Button_FriendPoint.onClick.Add
            //------------------------------------------------------------
            EventManager.Add<DownloadTextureFinish>(OnDownloadTextureFinish);     //텍스쳐 다운로드 완료 이벤트 등록
        }
        /// <summary>
        /// Besides clearing the text, reset hides both the send button and the countdown, so an
        /// empty row shows no friend point controls.
        /// </summary>
        void reset() 
        {
            stopImageLoad();
            index = -1;
            uiElements.Label_GameName.text = string.Empty;
            uiElements.Label_KakaoName.text = string.Empty;
            // Labels driven by ZENMETORTextUtil are cleared through the same call with a null key,
            // not by setting their text directly.
            ZENMETORTextUtil.localize(uiElements.Label_Server, null);
            ZENMETORTextUtil.localize(uiElements.Label_Level, null);
            ZENMETORTextUtil.localize(uiElements.Label_Time, null);
            ZENMETORTextUtil.localize(uiElements.Label_FriendPoint, null);
            uiElements.GameObject_FriendPoint.SetActive(false);
            uiElements.Button_FriendPoint.gameObject.SetActive(false);
        }
        //이미지 LOad중지
        void stopImageLoad() 
        {
            // Only a tracked request is cancelled; clearing the URL makes later events for it fail
            // the match in OnDownloadTextureFinish.
            if (!string.IsNullOrEmpty(profileThumbnailImage))
            {
                Singleton<SystemUtil>.Instance.CancelWebTexture(profileThumbnailImage);
                profileThumbnailImage = null;
            }
            uiElements.Texture_Face.mainTexture = null;
        }
        //3.0 등록된 카카오 친구 설정
        public void SetData(int index)
        {
            this.index = index;
            //----------------------------
            updateScreen();
        }
        KakaoFriendData getData() 
        {
            // Only the -1 sentinel is checked; other indices go to getDataAt unchanged.
            if (index == -1)
                return null;
            return FriendGlobals.kakaoFriendManager.registeredFriendManager.getDataAt(index);
        }
        //화면 업데이트
        void updateScreen() 
        {
            KakaoFriendData data = getData();
            if (data == null)
            {
                // reset also sets index to -1, which makes the friend point button a no-op.
                reset();
                return;
            }
            //------------------------------
            if (data.gameServerFriendData.sgid < 0)
            {
                //초대받은 미가입 카카오 친구
                ZENMETORTextUtil.localize(uiElements.Label_Level, null);
                // A negative sgid shows only the friend's nickname; the game fields are blanked.
                uiElements.Label_KakaoName.text = data.kakaoFriend.profileNickName;
                ZENMETORTextUtil.localize(uiElements.Label_Server, null);
                uiElements.Label_GameName.text = string.Empty;
                ZENMETORTextUtil.localize(uiElements.Label_Time, null);
            }
            else
            { 
                ZENMETORTextUtil.localize(uiElements.Label_Level, "Glossary.Common.Level", new object[]{ data.gameServerFriendData.lv });
                uiElements.Label_KakaoName.text = data.kakaoFriend.profileNickName;
                // The server label is built by a function; for example, sgid 3 looks up key
                // "UI.Login.Server.3" and shows the result in parentheses.
                ZENMETORTextUtil.localizeFunc(uiElements.Label_Server, () => {
                    string serverName = Localization.Get(string.Format("UI.Login.Server.{0}", data.gameServerFriendData.sgid));
                    return string.Format("({0})", serverName);
                });
                uiElements.Label_GameName.text = data.gameServerFriendData.nickname;
                // Shows how long ago lastlogin was, formatted as time before now.
                ZENMETORTextUtil.setElapsedTime(uiElements.Label_Time, data.gameServerFriendData.lastlogin, ZENMETORTextUtil.TimeFormat.Before);
            }

            //----------------------------------
            //우정 포인트 보내기 여부
            bool isSendFriendPoint = true;
            // MinValue is never displayed, because the countdown branch is reached only after a
            // date has been parsed into sendDate.
            DateTime sendDate = DateTime.MinValue;
            // An empty fdpointdate means no point has been sent yet, so sending stays allowed.
            if (!string.IsNullOrEmpty(data.gameServerFriendData.fdpointdate))
            {
                //보낸시각
                sendDate = DateTime.Parse(data.gameServerFriendData.fdpointdate);
                // Sending is blocked until one full day has passed; for example, a point sent at
                // 10:00 stays blocked at 09:59 the next day and becomes available at 10:00.
                if (Singleton<NetworkManager>.Instance.ServerUtcNow < sendDate.AddDays(1))
                {
                    //24시간 경과 안했음
                    isSendFriendPoint = false;
                }
            }
            // Exactly one of the send button and the countdown is visible at a time.
            if (isSendFriendPoint)
            {
                uiElements.GameObject_FriendPoint.SetActive(false);
                ZENMETORTextUtil.localize(uiElements.Label_FriendPoint, null);
                uiElements.Button_FriendPoint.gameObject.SetActive(true);
            }
            else
            { 
                uiElements.GameObject_FriendPoint.SetActive(true);
                // The countdown runs to the same moment, sendDate plus one day, that the check
                // above uses.
                ZENMETORTextUtil.setRemainTime(uiElements.Label_FriendPoint, sendDate.AddDays(1), ZENMETORTextUtil.TimeFormat.None, null);
                uiElements.Button_FriendPoint.gameObject.SetActive(false);
            }
            //--------------------------------------------------
            //이미지 다운
            stopImageLoad();
            // The new URL is set after stopImageLoad; in the opposite order, stopImageLoad would
            // cancel and clear the new request.
            profileThumbnailImage = data.kakaoFriend.profileThumbnailImage;
            Singleton<SystemUtil>.Instance.RequestWebTexture(profileThumbnailImage);
        }
        void OnDownloadTextureFinish(DownloadTextureFinish e)
        {
            if (!string.IsNullOrEmpty(profileThumbnailImage))
            {
                // A late download for a friend this row no longer shows has a different URL and is
                // ignored, so stale pictures do not appear.
                if (profileThumbnailImage.Equals(e.url))
                {
                    //웹텍스쳐 받기에 성공했다면
                    if (e.texture != null)
                    {
                        //이미지 변경
                        uiElements.Texture_Face.mainTexture = e.texture;
                    }
                }
            }
        }
    }
}
