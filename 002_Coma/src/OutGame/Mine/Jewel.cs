/*
 * Drives the mine jewel popup: Show fetches the jewel state from the server into DataManager, then
 * redraws either the normal window or the broken window, depending on whether jewel_level is
 * negative. Retry, revive, enchant and sell responses all end in OnJewelInfo. Enchant applies its
 * result halfway through an effect coroutine, and sell applies it only once a modal popup closes.
 * Auto mode moves between Manual, AutoWait and AutoRun, and while running, ProcessAuto polls once
 * a second to send enchant or revive requests. The wait flags and coroutineEffect keep it from
 * sending a request while one is still pending.
 */
using Coma.Data;
using Coma.Network;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame.Mine {
    public class Jewel : PopupBase {
        /// <summary>
        /// Auto-level의 최대 +값
        /// </summary>
        private const int MAX_AUTO_TARGET_LEVEL = 26;
        /// <summary>
        /// Auto-level의 최소 +값
        /// </summary>
        private const int MIN_AUTO_TARGET_LEVEL = 2;

        /// <summary>
        /// Inspector-assigned references to every label, button, window and effect that this popup
        /// drives.
        /// </summary>
        public JewelAttribute jewelAttribute;

        /// <summary>
        /// 보물 판매 결과
        /// </summary>
        private JObject sellResult;

        /// <summary>
        /// 상점 팝업 인스턴스
        /// </summary>
        private StorePopup storePopup;

        /// <summary>
        /// Auto 동작 상태
        /// </summary>
        private AutoState autoState;
        /// <summary>
        /// Auto target jewel level
        /// </summary>
        private int autoTargetLevel;

        /// <summary>
        /// Enchant request를 보내고 response를 기다리는 중인지 여부
        /// </summary>
        private bool waitEnhanceResponse;
        /// <summary>
        /// Revive request를 보내고 response를 기다리는 중인지 여부
        /// </summary>
        private bool waitReviveResponse;

        /// <summary>
        /// Enchant effect를 보여주는 코루틴
        /// </summary>
        private Coroutine coroutineEffect;
        /// <summary>
        /// Auto를 진행하는 코루틴
        /// </summary>
        private Coroutine coroutineAuto;

        protected override void Awake() {
            base.Awake();

            // The store popup is created once under the current scene on first click and reused
            // after that.
            EventDelegate.Set(jewelAttribute.storeButton.onClick, delegate() {
                if (storePopup == null) {
                    storePopup = NGUITools.AddChild(SceneBase.currentScene.gameObject, jewelAttribute.storePopupPrefab).GetComponent<StorePopup>();
                }
                storePopup.Show(ShopType.MineJewel);
            });

            EventDelegate.Set(jewelAttribute.autoWindow.decreaseButton.onClick, () => OnAutoDecClick());
            EventDelegate.Set(jewelAttribute.autoWindow.increaseButton.onClick, () => OnAutoIncClick());


            // Account and jewel update events only refresh the resource labels; a closed modal can
            // complete a pending sale.
            EventManager.Add<Event.UpdateMineJewelInfo>(OnUpdateMinJewelInfo);
            EventManager.Add<Event.UpdateAccountInfo>(OnUpdateAccountInfo);
            EventManager.Add<Event.ModalPopUpClosed>(OnModalPopUpClosed);
        }

        public override void Show(Callback callback = null) {
            base.Show(callback);

            // afterClose stops coroutines abruptly, which can leave an effect or the modal cover
            // active, so each Show hides them again.
            jewelAttribute.normalWindow.preEffect.SetActive(false);
            jewelAttribute.normalWindow.successEffect.SetActive(false);
            jewelAttribute.normalWindow.failEffect.SetActive(false);
            jewelAttribute.normalWindow.modalCover.SetActive(false);

            waitEnhanceResponse = false;
            waitReviveResponse = false;

            // Handles from a previous opening are dead after StopAllCoroutines; clearing them lets
            // ProcessAuto's coroutineEffect == null check pass and avoids stopping a stale handle.
            coroutineEffect = null;
            coroutineAuto = null;

            autoState = AutoState.Manual;
            setAutoWindowVisible(false);

            // The response goes to OnJewelInfo, which stores it and redraws the popup.
            NetworkManager.Instance.Request(CMMCMsgType.GetJewelInfo, OnJewelInfo);
        }

        protected override void afterOpen() {
            EventManager.Send(new Event.MineJewelPopUpVisibleChanged(true));
        }

        protected override void afterClose() {
            // This also stops ProcessAuto and PlayEnchantEffect; autoState is left as is here and
            // is reset by the next Show.
            StopAllCoroutines();
            EventManager.Send(new Event.MineJewelPopUpVisibleChanged(false));
        }

        private void UpdateInfo() {
            // "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" in an
            // English culture.
            jewelAttribute.reviveLabel.text = DataManager.Instance.accountInfo.mj_rcv_scroll.ToString("N0");
            jewelAttribute.enchantLabel.text = DataManager.Instance.accountInfo.mj_enchant.ToString("N0");
        }

        /// <summary>
        /// 보석의 상태별 정보 변경
        /// </summary>
        private void CheckJewelState() {
            // A negative level marks a broken jewel; its absolute value is the table row used for
            // the revive cost.
            if (DataManager.Instance.mineJewelInfo.jewel_level < 0) {
                SetFailInfo();
            } else {
                SetJewelInfo();
            }

            // The raw level is passed on, negative values included.
            GameCenter.Instance.SetJewelLevel(DataManager.Instance.mineJewelInfo.jewel_level);
        }

        /// <summary>
        /// 보석의 Enchant 상태의 정보 변경
        /// </summary>
        private void SetJewelInfo() {
            var window = jewelAttribute.normalWindow;

            window.window.SetActive(true);
            jewelAttribute.failWindow.window.SetActive(false);

            // With no table row for this level, everything is blanked and both buttons are
            // disabled.
            var jewel = JewelEnchantTable.Get(DataManager.Instance.mineJewelInfo.jewel_level);
            if (jewel == null) {
                window.jewelTexture.mainTexture = null;
                ZENMETORTextUtil.localize(window.jewelLabel, null);
                window.chanceLabel.text = string.Empty;
                window.costLabel.text = string.Empty;
                ZENMETORTextUtil.setText(window.rewardLabel, string.Empty);

                window.sellButton.isEnabled = false;
                window.enhanceButton.isEnabled = false;
                // Returning early also skips rebinding the sell and enhance handlers.
                return;
            }

            window.jewelTexture.transform.SetNGUITexture(jewel.itemIcon);
            ZENMETORTextUtil.localize(window.jewelLabel, jewel.name);

            // enchant == 1 allows enchanting; the button is enabled only in Manual, which is why
            // entering or leaving auto mode calls CheckJewelState.
            if (jewel.enchant == 1) {
                // percent is a fraction truncated to an integer, e.g. 0.355 becomes "35%".
                window.chanceLabel.text = string.Format("{0}%", (int)(jewel.percent * 100));
                window.costLabel.text = jewel.enchantCost.ToString("N0");
                window.enhanceButton.isEnabled = autoState == AutoState.Manual;

            } else {
                window.chanceLabel.text = string.Empty;
                window.costLabel.text = string.Empty;
                window.enhanceButton.isEnabled = false;
            }

            if (jewel.sell == 1) {
                var reward = RewardTable.Get(jewel.rewardID);
                if (reward != null) {
                    // Only these reward types update the label and icon; any other type leaves
                    // both as they were.
                    switch ((CommonDataClass.GameResourceType)reward.reward01Type) {
                        case CommonDataClass.GameResourceType.ITEM_UPGRADE1:
                        case CommonDataClass.GameResourceType.ITEM_UPGRADE2:
                        case CommonDataClass.GameResourceType.ITEM_UPGRADE3:
                        case CommonDataClass.GameResourceType.ITEM_UPGRADE4:
                            ZENMETORTextUtil.localize(window.rewardLabel, string.Format("Reward.Name.{0}", reward.reward01Type));
                            window.rewardIcon.gameObject.SetActive(true);
                            break;
                        case CommonDataClass.GameResourceType.CASH_MONEY:
                            ZENMETORTextUtil.setText(window.rewardLabel, ZENMETORTextUtil.currencyFormat(reward.reward01Num));
                            window.rewardIcon.gameObject.SetActive(true);
                            break;
                    }

                } else {
                    ZENMETORTextUtil.setText(window.rewardLabel, string.Empty);
                }

                window.sellButton.isEnabled = autoState == AutoState.Manual;
            } else {
                ZENMETORTextUtil.setText(window.rewardLabel, string.Empty);
                window.sellButton.isEnabled = false;
            }

            // EventDelegate.Set replaces the existing handler, so redrawing repeatedly does not
            // stack click handlers.
            EventDelegate.Set(window.sellButton.onClick, OnSellJewelClick);
            EventDelegate.Set(window.enhanceButton.onClick, OnEnhanceClick);
        }

        /// <summary>
        /// 보석의 Broken 상태에 대한 정보 변경
        /// </summary>
        private void SetFailInfo() {
            var window = jewelAttribute.failWindow;

            window.window.SetActive(true);
            jewelAttribute.normalWindow.window.SetActive(false);

            // Retry stays usable even when the table row is missing, because it is configured
            // before the lookup.
            window.retryButton.isEnabled = autoState == AutoState.Manual;
            EventDelegate.Set(window.retryButton.onClick, OnRetryClick);

            var jewel = JewelEnchantTable.Get(Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level));
            if (jewel == null) {
                return;
            }

            // A row with restoreScroll > 0 can be revived; otherwise only retry is offered.
            if (jewel.restoreScroll > 0) {
                window.reviveButton.isEnabled = autoState == AutoState.Manual;
                EventDelegate.Set(window.reviveButton.onClick, OnReviveClick);
            } else {
                window.reviveButton.isEnabled = false;
            }
        }

        /// <summary>
        /// The store button is locked while the auto window is showing, and the open button is
        /// hidden so the window cannot be opened twice.
        /// </summary>
        private void setAutoWindowVisible(bool visible) {
            if (visible) {
                jewelAttribute.storeButton.isEnabled = false;
                jewelAttribute.autoWindow.window.SetActive(true);
                jewelAttribute.autoWindow.openButton.gameObject.SetActive(false);

            } else {
                jewelAttribute.storeButton.isEnabled = true;
                jewelAttribute.autoWindow.window.SetActive(false);
                jewelAttribute.autoWindow.openButton.gameObject.SetActive(true);
            }
        }

        private void OnJewelInfo(JObject result) {
            // On a null response, the stored info is kept but labels and windows are still
            // redrawn.
            if (result != null) {
                DataManager.Instance.SetMineJewelInfo(result["mine_jewel_info"]);
            }

            UpdateInfo();
            CheckJewelState();
        }

        /// <summary>
        /// 보석 재시도
        /// </summary>
        private void OnRetryClick() {
            // The reset response is applied directly, with no effect.
            System.Action<JObject> callback = (result) => { OnJewelInfo(result); };
            NetworkManager.Instance.Request(CMMCMsgType.ResetJewel, callback);
        }
        /// <summary>
        /// 보석 복구
        /// </summary>
        private void OnReviveClick() {
            var jewel = JewelEnchantTable.Get(Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level));
            // The confirmation text is formatted with the scroll count from the broken level's
            // row; revive is requested only on "yes".
            Event.ShowMessage msg = new Event.ShowMessage(Localization.Format("UI.Mine.Jewel.ScrollConfirm", jewel.restoreScroll),
                MessageBox.Type.YESNO, delegate(bool answer) {
                    if (answer) {
                        RequestRevive();
                    }
                });
            EventManager.Send(msg);
        }

        private void RequestRevive() {
            System.Action<JObject> callback = (result) => {
                OnJewelInfo(result);
                waitReviveResponse = false;
            };
            // Set before sending so ProcessAuto's next tick does not send a duplicate revive.
            waitReviveResponse = true;
            NetworkManager.Instance.Request(CMMCMsgType.RecoverJewel, callback);
        }

        /// <summary>
        /// 보석 판매
        /// </summary>
        private void OnSellJewelClick() {
            System.Action<JObject> callback = (result) => {
                // The level is not refreshed here; it waits until the item acquire popup closes,
                // through OnModalPopUpClosed.
                sellResult = result;
                SBBUIUtil.openItemAcquire(result);
            };
            NetworkManager.Instance.Request(CMMCMsgType.SellJewel, callback);
        }

        private void OnModalPopUpClosed(Event.ModalPopUpClosed data) {
            // Every modal close reaches this handler; a null sellResult makes it a no-op, and
            // clearing it makes a sale apply only once.
            if (sellResult != null) {
                OnJewelInfo(sellResult);
            }

            sellResult = null;
        }

        /// <summary>
        /// 보석 강화
        /// </summary>
        private void OnEnhanceClick() {
            System.Action<JObject> callback = (result) => {
                // A running effect is replaced; the new one applies this result after its
                // pre-effect delay.
                if (coroutineEffect != null) {
                    StopCoroutine(coroutineEffect);
                }
                coroutineEffect = StartCoroutine(PlayEnchantEffect(result));
                waitEnhanceResponse = false;
            };
            waitEnhanceResponse = true;
            NetworkManager.Instance.Request(CMMCMsgType.EnchantJewel, callback);
        }

        /// <summary>
        /// 자동 강화 오픈
        /// </summary>
        public void OnAutoOpenClick() {
            // Example: target 5 with a jewel at -8 raises the target to 8, which leaves Start
            // disabled until it is increased to 9.
            autoState = AutoState.AutoWait;

            var jewelCurrentLevel = Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level);
            if (autoTargetLevel < jewelCurrentLevel) {
                autoTargetLevel = Mathf.Max(MIN_AUTO_TARGET_LEVEL, jewelCurrentLevel);
            }

            setAutoWindowVisible(true);
            // Redrawing in the new non-Manual state disables the manual sell, enhance, retry and
            // revive buttons.
            CheckJewelState();
            UpdateAutoWindow();
        }

        /// <summary>
        /// 자동 강화 닫기
        /// </summary>
        public void OnAutoCloseClick() {
            // StopAutoEnhance drops AutoRun to AutoWait, and the next line overrides that with
            // Manual.
            StopAutoEnhance();
            autoState = AutoState.Manual;
            setAutoWindowVisible(false);
            CheckJewelState();
        }

        /// <summary>
        /// target level -
        /// </summary>
        private void OnAutoDecClick() {
            var jewelCurrentLevel = Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level);
            // The floor is max(2, current level); at level 4, the target stops at 4, which keeps
            // Start disabled.
            if (autoTargetLevel > Mathf.Max(MIN_AUTO_TARGET_LEVEL, jewelCurrentLevel)) {
                autoTargetLevel--;
            }

            UpdateAutoWindow();
        }

        /// <summary>
        /// target level +
        /// </summary>
        private void OnAutoIncClick() {
            if (autoTargetLevel < MAX_AUTO_TARGET_LEVEL) {
                autoTargetLevel++;
            }

            UpdateAutoWindow();
        }

        /// <summary>
        /// Acts as a toggle: in AutoWait it starts the loop, and otherwise it stops a running loop
        /// back to AutoWait.
        /// </summary>
        public void OnAutoStartClick() {
            if (autoState == AutoState.AutoWait) {
                autoState = AutoState.AutoRun;
                coroutineAuto = StartCoroutine(ProcessAuto());
                UpdateAutoWindow();

            } else {
                StopAutoEnhance();
            }
        }

        private void UpdateAutoWindow() {
            // Start is enabled only when the target is above the absolute current level, e.g.
            // target 10 at level 9 shows "+9" and enables it.
            jewelAttribute.autoWindow.targetLevel.text = "+" + (autoTargetLevel - 1);
            jewelAttribute.autoWindow.startButton.isEnabled = autoTargetLevel > Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level);

            if (autoState == AutoState.AutoRun) {
                ZENMETORTextUtil.localizeButton(jewelAttribute.autoWindow.startButton, "UI.Mine.Jewel.AutoStop");
            } else {
                ZENMETORTextUtil.localizeButton(jewelAttribute.autoWindow.startButton, "UI.Mine.Jewel.AutoStart");
            }
        }

        /// <summary>
        /// Stopping from outside kills the coroutine before it reaches its own OnAutoCloseClick, so
        /// the window stays open in AutoWait.
        /// </summary>
        private void StopAutoEnhance() {
            if (coroutineAuto != null) {
                StopCoroutine(coroutineAuto);
                coroutineAuto = null;
            }

            if (autoState == AutoState.AutoRun) {
                autoState = AutoState.AutoWait;
            }

            UpdateAutoWindow();
        }

        private void OnUpdateMinJewelInfo(Event.UpdateMineJewelInfo data) {
            UpdateInfo();
        }

        private void OnUpdateAccountInfo(Event.UpdateAccountInfo data) {
            UpdateInfo();
        }


        /// <summary>
        /// Enchant 연출
        /// </summary>
        private System.Collections.IEnumerator PlayEnchantEffect(JObject result) {
            // The level is read from the response before it is applied, so success or failure is
            // known up front; a non-negative level counts as success.
            var mji = result["mine_jewel_info"].ToObject<CommonDataClass.DC_MINE_JEWEL_INFO>();
            var success = mji.jewel_level >= 0;

            var window = jewelAttribute.normalWindow;
            // The cover stays on for the whole effect, and the new data is applied only after the
            // pre-effect.
            window.modalCover.SetActive(true);

            window.preEffect.SetActive(true);
            window.preEffect.transform.ReplayTweeners();
            yield return new WaitForSeconds(window.preDuration);
            window.preEffect.SetActive(false);

            OnJewelInfo(result);

            if (success) {
                window.successEffect.SetActive(true);
                window.successEffect.transform.ReplayTweeners();

                yield return new WaitForSeconds(window.successDuration);

            } else {
                window.failEffect.SetActive(true);
                window.failEffect.transform.ReplayTweeners();

                yield return new WaitForSeconds(window.failDuration);
            }

            window.successEffect.SetActive(false);
            window.failEffect.SetActive(false);
            window.modalCover.SetActive(false);

            // Clearing the handle signals ProcessAuto that it may issue the next enchant.
            coroutineEffect = null;
        }

        /// <summary>
        /// 자동 강화
        /// </summary>
        private System.Collections.IEnumerator ProcessAuto() {
            // The loop ends when the target is reached, a table row is missing, enchant stones or
            // scrolls run short, or scroll use is turned off.
            while (autoState == AutoState.AutoRun) {
                var currJewelLevel = Mathf.Abs(DataManager.Instance.mineJewelInfo.jewel_level);
                if (autoTargetLevel <= currJewelLevel) {
                    break;
                }

                var jewel = JewelEnchantTable.Get(currJewelLevel);
                if (jewel == null) {
                    break;
                }

                // A positive level is enchanted; anything else takes the revive path.
                if (DataManager.Instance.mineJewelInfo.jewel_level > 0) {
                    var enchantCurr = DataManager.Instance.accountInfo.mj_enchant;
                    var enchantNeed = jewel.enchantCost;
                    if (enchantCurr < enchantNeed) {
                        break;
                    }

                    // While a request or effect is still pending, this tick only waits, so the
                    // enchant is never based on a stale level.
                    if (!waitEnhanceResponse && coroutineEffect == null) {
                        OnEnhanceClick();
                    }

                } else {
                    // A broken jewel stops auto mode unless the player allowed scroll use.
                    if (!jewelAttribute.autoWindow.useScroll.value) {
                        break;
                    }

                    var reviveCurr = DataManager.Instance.accountInfo.mj_rcv_scroll;
                    var reviveNeed = jewel.restoreScroll;
                    if (reviveCurr < reviveNeed) {
                        break;
                    }

                    if (!waitReviveResponse) {
                        RequestRevive();
                    }
                }

                // Polls once per second; one enchant spans the pre-effect plus the result effect,
                // so several ticks can pass idle.
                yield return new WaitForSeconds(1f);
            }

            // When the loop ends by itself, auto mode is closed completely and the popup returns
            // to Manual.
            OnAutoCloseClick();
        }


        private enum AutoState {
            Manual, AutoWait, AutoRun
        }


        /// <summary>
        /// Serializable so Unity can expose these nested references in the inspector.
        /// </summary>
        [System.Serializable]
        public struct JewelAttribute {
            public UILabel reviveLabel;
            public UILabel enchantLabel;

            public UIButton storeButton;

            [Tooltip("상점 팝업 프리팹")]
            public GameObject storePopupPrefab;

            public NormalWindow normalWindow;
            public FailWindow failWindow;
            public AutoWindow autoWindow;


            /// <summary>
            /// 보석 강화가 가능한 상태일 때 팝업
            /// </summary>
            [System.Serializable]
            public struct NormalWindow {
                public GameObject window;

                public UITexture jewelTexture;

                public UILabel jewelLabel;

                public UILabel chanceLabel;

                public UILabel costLabel;

                public UILabel rewardLabel;

                public UISprite rewardIcon;

                public UIButton sellButton;

                public UIButton enhanceButton;

                public GameObject modalCover;

                /// <summary>
                /// Durations are in seconds and are passed to WaitForSeconds in PlayEnchantEffect.
                /// </summary>
                public float preDuration;
                public GameObject preEffect;

                public float successDuration;
                public GameObject successEffect;

                public float failDuration;
                public GameObject failEffect;
            }

            /// <summary>
            /// 보석이 망가진 상태일 때 팝업
            /// </summary>
            [System.Serializable]
            public struct FailWindow {
                public GameObject window;

                public UIButton reviveButton;

                public MessageBox revivePopup;

                public UIButton retryButton;
            }

            /// <summary>
            /// 보석의 자동 강화가 동작하는 팝업
            /// </summary>
            [System.Serializable]
            public struct AutoWindow {

                public GameObject window;

                public UIButton openButton;

                public UIButton closeButton;


                public UIButton decreaseButton;

                public UIButton increaseButton;

                public UILabel targetLevel;

                /// <summary>
                /// Read by ProcessAuto to decide whether a broken jewel may be revived
                /// automatically.
                /// </summary>
                public UIToggle useScroll;

                public UIButton startButton;
            }
        }
    }
}
