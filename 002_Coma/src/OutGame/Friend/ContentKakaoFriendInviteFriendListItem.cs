/*
 * Shows one row of the list of friends who have not been invited yet. The row is bound by index
 * into FriendGlobals.kakaoFriendManager.unregisteredFriendManager. SetData stores the index and
 * updateScreen fills in the nickname and the invite button state, then requests the profile
 * thumbnail. The image arrives later through the DownloadTextureFinish event. The invite button
 * looks up the friend again when clicked, asks for a YES/NO confirmation, and on yes sends the
 * invite by uuid.
 */
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.OutGame.Friend
{
    //순정카카오 친구 초대 - 아직 초대하지 않은 친구 목록 아이템
    public class ContentKakaoFriendInviteFriendListItem : ZENMETORContainerBase
    {
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("사진")]
            public UITexture Texture_Face;
            [Tooltip("이름")]
            public UILabel Label_Name;
            [Tooltip("초대 버튼")]
            public UIButton Button_Invite;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary>
        /// URL of the thumbnail this row is waiting for, or null when there is none; it is used
        /// both to cancel the request and to filter download events.
        /// </summary>
        string profileThumbnailImage = null;
        /// <summary>
        /// -1 means the row has no data; getData and the invite button treat it as empty.
        /// </summary>
        int index = -1;

        void Awake()
        {
            //--------------------------------------------------
            EventDelegate.Set(uiElements.Button_Invite.onClick, delegate {
                // The friend is looked up at click time, not at bind time, so the click always
                // acts on the index currently bound to this row.
                KakaoFriend data = getData();
                if (data == null)
                    return;
                SceneBase.ShowMessage(
                    Localization.Format("UI.Friend.KakaoFriend.InviteConfirm", new object[]{ data.profileNickName }),
                    MessageBox.Type.YESNO,
                    delegate(bool response) {
                        if (response) {
                            // The uuid comes from the data read when the button was clicked.
                            FriendGlobals.kakaoFriendManager.unregisteredFriendManager.inviteFriend(data.uuid);
                        }
                    }
                );
            });//Button_Invite.onClick
            //--------------------------------------------------
            EventManager.Add<DownloadTextureFinish>(OnDownloadTextureFinish);     //텍스쳐 다운로드 완료 이벤트 등록
        }
        /// <summary>
        /// Blanks the row and disables the invite button so an empty slot cannot start an invite.
        /// </summary>
        void reset() 
        {
            stopImageLoad();
            index = -1;
            uiElements.Label_Name.text = string.Empty;
            uiElements.Button_Invite.isEnabled = false;
        }
        //이미지 LOad중지
        void stopImageLoad() 
        {
            // Only a tracked request is cancelled; setting the URL to null makes any late download
            // event for it fail the match in OnDownloadTextureFinish.
            if (!string.IsNullOrEmpty(profileThumbnailImage))
            {
                Singleton<SystemUtil>.Instance.CancelWebTexture(profileThumbnailImage);
                profileThumbnailImage = null;
            }
            // The face is cleared even when no request was pending, so a previous friend's picture
            // never stays behind.
            uiElements.Texture_Face.mainTexture = null;
        }
        KakaoFriend getData() 
        {
            // Only the -1 sentinel is checked here; any other index is passed to getDataAt as is.
            if (index == -1)
                return null;
            return FriendGlobals.kakaoFriendManager.unregisteredFriendManager.getDataAt(index);
        }
        public void SetData(int index) 
        {
            this.index = index;
            updateScreen();
        }
        //화면업데이트
        void updateScreen() 
        {
            KakaoFriend unrFriend = getData();
            // Missing data falls back to reset, which also sets index back to -1.
            if (unrFriend == null)
            {
                reset();
                return;
            }
            //------------------------------
            //기본 label
            uiElements.Label_Name.text = unrFriend.profileNickName;
            // The button is enabled only for friends the manager does not already report as
            // invited.
            uiElements.Button_Invite.isEnabled = !FriendGlobals.kakaoFriendManager.unregisteredFriendManager.isInvitedFriend(unrFriend.uuid);
            //--------------------------------------------------
            //이미지 다운
            stopImageLoad();
            // The new URL is assigned after stopImageLoad; assigning it first would make
            // stopImageLoad cancel and clear the new request instead of the old one.
            profileThumbnailImage = unrFriend.profileThumbnailImage;
            Singleton<SystemUtil>.Instance.RequestWebTexture(profileThumbnailImage);
        }
        void OnDownloadTextureFinish(DownloadTextureFinish e)
        {
            if (!string.IsNullOrEmpty(profileThumbnailImage))
            {
                // For example, if this row is rebound from friend A to friend B, a late download
                // for A's URL no longer matches and is ignored.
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
