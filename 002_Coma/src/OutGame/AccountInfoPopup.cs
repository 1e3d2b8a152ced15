/*
 * Shows the account information popup: level, experience, currencies, action and PVP points, and a
 * profile image with a name when the login allows it. OnEnable closes both nickname sub-popups,
 * subscribes to three events, and fills every label at once by calling OnUpdateAccountInfo itself.
 * Update then refreshes the two point counters and their countdown text every frame. When the
 * channel and login type both equal "kakao", a profile request goes out. Its reply event shows the
 * name and starts a texture download. The download event is applied only if its URL matches the
 * one stored in profileImageUrl.
 */
using UnityEngine;

using Coma;
using Coma.Data;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame
{
    public class AccountInfoPopup : PopupBase
    {
        public NickNameChangePopup nicknameChangePopup;
        public NickNameChangeConfirm nicknameChangeConfirm;
        public GameObject kakaoProfileRoot;
        public UITexture kakaoProfile;
        public UILabel kakaoName;
        /// <summary>
        /// Holds the thumbnail URL of the latest profile request, so OnDownloadTextureFinish can
        /// ignore textures downloaded for any other URL.
        /// </summary>
        private string profileImageUrl;

        protected override void Start()
        {
            base.Start();
            // Cleared so the name label stays empty until OnUpdateUserProfile fills it.
            kakaoName.text = string.Empty;
        }

        /// <summary>
        /// Runs every frame so the point values and the mm:ss countdowns follow the chargers, which
        /// are advanced inside each Update* call.
        /// </summary>
        void Update ()
        {
            UpdateActionPoint();
            UpdatePvpPoint();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Both sub-popups are closed on every enable, so reopening the popup always starts on
            // the main view.
            nicknameChangePopup.Close();
            nicknameChangeConfirm.Close();
            EventManager.Add<Event.UpdateAccountInfo>(OnUpdateAccountInfo);
            EventManager.Add<Event.UpdateUserProfile>(OnUpdateUserProfile);
            EventManager.Add<Event.DownloadTextureFinish>(OnDownloadTextureFinish);
            // A fresh, empty event is passed directly so the labels fill immediately instead of
            // waiting for the next broadcast.
            OnUpdateAccountInfo(new Event.UpdateAccountInfo());
        }

        public void OnClickNicknameChnage()
        {
            nicknameChangePopup.Open();
        }
    
        public void OnClickBackground()
        {
            Close();
        }

        void OnUpdateAccountInfo(Event.UpdateAccountInfo data)
        {
            UpdateBasicInfo();
            UpdateWealthInfo();

            // Only when both strings match is a profile requested; the answer arrives later
            // through UpdateUserProfile. In every other case the profile image root and the name
            // label are hidden.
            if(AppInfo.GetChannelID().Equals("kakao") &&
               PublisherSDK.Instance.LoginType.Equals("kakao"))
            {
                PublisherSDK.Instance.RequestUserProfile();
            }
            else
            {
                kakaoProfileRoot.SetActive(false);
                kakaoName.gameObject.SetActive(false);
            }
        }

        void UpdateBasicInfo()
        {
            var info = Singleton<DataManager>.Instance.accountInfo;
            transform.SetChildLabelText("NickName", info.n_name);    
            transform.SetChildLabelText("BasicInfo/Level", info.lv.ToString());
            transform.SetChildLabelText("BasicInfo/CombatPower", info.CalcCombatPower().ToString());
            transform.SetChildLabelText("BasicInfo/VIP", info.vip_lv.ToString());

            // The LevelPlayer row for the current level supplies the experience needed. For
            // example, exp 250 with needExp 1000 shows "250/1000" with currency formatting and
            // sets the gauge fill to 0.25.
            var levelPlayerData = LevelPlayer.Get(info.lv);
            transform.SetChildLabelText("BasicInfo/Exp", string.Format("{0}/{1}",
                ZENMETORTextUtil.currencyFormat(info.exp),
                ZENMETORTextUtil.currencyFormat(levelPlayerData.needExp)
                ));
            var expGauge = transform.FindComponent<UISprite>("BasicInfo/Exp/gauge");
            expGauge.fillAmount = (float)info.exp / (float)levelPlayerData.needExp;
        }

        /// <summary>
        /// Refreshes both point counters first, then writes each currency amount to its Wealth
        /// child label.
        /// </summary>
        void UpdateWealthInfo()
        {
            UpdateActionPoint();
            UpdatePvpPoint();

            var info = Singleton<DataManager>.Instance.accountInfo;
            transform.SetChildLabelText("Wealth/Cash", info.c_money.currencyFormat());
            transform.SetChildLabelText("Wealth/Gold", info.g_money.currencyFormat());
            transform.SetChildLabelText("Wealth/FriendPoint", Singleton<DataManager>.Instance.accountInfo.cur_friend_point.currencyFormat());

            transform.SetChildLabelText("Wealth/BloodStone", info.b_stone.currencyFormat());
            transform.SetChildLabelText("Wealth/RankingWarPoint", info.rw_pts.currencyFormat());

            transform.SetChildLabelText("Wealth/GuildCoin", info.guildCoin.currencyFormat());
        }

        void UpdateActionPoint()
        {
            // pca.Update() runs before anything is read, so pointCurrent and remainTimeNext are
            // current for this frame.
            var pca = Singleton<DataManager>.Instance.pointChargerAction;
            pca.Update();

            // A value above the maximum uses the OverMax text key instead of CurMax; both keys
            // receive the current and maximum values.
            bool overMax = pca.pointCurrent > pca.pointMax;
            if(overMax)
            {
                ZENMETORTextUtil.localize(transform, "Wealth/ActionPoint", "UI.PointValue.OverMax"
                    , pca.pointCurrent
                    , pca.pointMax
                    );
            }
            else
            {
                ZENMETORTextUtil.localize(transform, "Wealth/ActionPoint", "UI.PointValue.CurMax"
                    , pca.pointCurrent
                    , pca.pointMax
                    );
            }

            // Below the maximum, remainTimeNext is shown as mm:ss. For example, 125 gives minute 2
            // and second 5, shown as "02:05". At or above the maximum, the charge-complete text is
            // shown instead.
            if (pca.pointCurrent < pca.pointMax)
            {
                int minute = pca.remainTimeNext / 60;
                int second = pca.remainTimeNext % 60;
                string timeString = string.Format("{0:D2}:{1:D2}", minute, second );
                ZENMETORTextUtil.setText(transform, "Wealth/ActionPoint/ChargeTime", timeString);
            }
            else
            {
                ZENMETORTextUtil.localize(transform, "Wealth/ActionPoint/ChargeTime", "UI.AccountInfo.ChargeComplete");
            }
        }

        /// <summary>
        /// Mirrors UpdateActionPoint but reads pointChargerPVP and writes the Wealth/PvpPoint
        /// labels, so a change to one should be matched in the other.
        /// </summary>
        void UpdatePvpPoint()
        {
            var pca = Singleton<DataManager>.Instance.pointChargerPVP;
            pca.Update();

            bool overMax = pca.pointCurrent>pca.pointMax;
            if(overMax)
            {
                ZENMETORTextUtil.localize(transform, "Wealth/PvpPoint", "UI.PointValue.OverMax",
                    pca.pointCurrent,
                    pca.pointMax
                    );
            }
            else
            {
                ZENMETORTextUtil.localize(transform, "Wealth/PvpPoint", "UI.PointValue.CurMax",
                    pca.pointCurrent,
                    pca.pointMax
                    );
            }

            if(pca.pointCurrent < pca.pointMax)
            {
                int minute = pca.remainTimeNext / 60;
                int second = pca.remainTimeNext % 60;
                string timeString = string.Format( "{0:D2}:{1:D2}", minute, second );
                
                ZENMETORTextUtil.setText(transform, "Wealth/PvpPoint/ChargeTime", timeString);
            }
            else
            {
                ZENMETORTextUtil.localize(transform, "Wealth/PvpPoint/ChargeTime", "UI.AccountInfo.ChargeComplete");
            }
        }

        void OnUpdateUserProfile(Event.UpdateUserProfile data)
        {
            kakaoName.gameObject.SetActive(true);
            kakaoProfileRoot.SetActive(true);
            kakaoName.text = data.nickName;
            // The URL is stored before the download is requested, so a finish event for this image
            // can be matched against it.
            profileImageUrl = data.thumbnailUrl;
            Singleton<SystemUtil>.Instance.RequestWebTexture(profileImageUrl);
        }

        void OnDownloadTextureFinish(Event.DownloadTextureFinish data)
        {
            // Textures finished for other URLs, or null textures, leave the current image
            // unchanged.
            if(data.url==profileImageUrl &&
               data.texture != null)
            {
                kakaoProfile.mainTexture = data.texture;
            }
        }
    }
}
