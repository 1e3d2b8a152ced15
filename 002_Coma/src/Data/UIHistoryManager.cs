/*
 * Handles the back action across scenes. It keeps open popups in two lists, one for message boxes
 * and one for interaction popups, fed by PopUpOpened and PopUpClosed events. It also remembers the
 * previous scene from SetCurrentScene events. goBack checks, in order, a busy network call, an
 * open message box, tutorial handling for the phone back button, and then the scene type. The
 * scene-type handlers may close the top popup, let a UIHistoryManagerBeforeGoBack handler take
 * over, change to the previous scene, or ask whether to quit.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.OutGame;
using Coma.Game;
using Coma.Game.GUI;
using static Coma.Game.Stage;
using Coma.OutGame.Event;
using Coma.Network;

namespace Coma.Data
{
    public class UIHistoryManager
    {
        string previousSceneName;
        SceneParam previousSceneParam;

        /// <summary>
        /// An ordered list used as a stack: closeLastPopUp targets the most recently added popup.
        /// </summary>
        class PopUpManager
        {
            List<PopupBase> popupList;

            public PopUpManager()
            {
                popupList = new List<PopupBase>();
            }

            public void clear()
            {
                popupList.Clear();
            }

            /// <summary>
            /// Removing first moves a reopened popup to the top and keeps each popup in the list at
            /// most once.
            /// </summary>
            public void addPopUp(PopupBase popup)
            {
                removePopUp(popup);
                popupList.Add(popup);
            }

            public void removePopUp(PopupBase popup)
            {
                popupList.RemoveAll(x => x == popup);
            }

            /// <summary>
            /// Returns true whenever a popup is listed, even if CloseIfPossible declines to close
            /// it. The entry leaves the list only when a PopUpClosed event reaches OnPopUpClosed.
            /// </summary>
            public bool closeLastPopUp()
            {
                if(popupList.Count > 0)
                {
                    popupList[popupList.Count - 1].CloseIfPossible();
                    return true;
                }

                return false;
            }
        }

        PopUpManager popupManager;
        PopUpManager popupManagerMessageBox;

        /// <summary>
        /// Handlers of UIHistoryManagerBeforeGoBack set this to consume a back action.
        /// checkCustomBehavior resets it before each send.
        /// </summary>
        public bool preventDefaultGoBackBehavior;

        /// <summary>
        /// Both managers must exist before clear runs, because clear calls into them.
        /// </summary>
        public UIHistoryManager()
        {
            popupManager = new PopUpManager();
            popupManagerMessageBox = new PopUpManager();
            clear();

            EventManager.Add<SetCurrentScene>(OnSetCurrentScene);
            EventManager.Add<PopUpOpened>(OnPopUpOpened);
            EventManager.Add<PopUpClosed>(OnPopUpClosed);
        }

        public void clear()
        {
            popupManager.clear();
            popupManagerMessageBox.clear();
            preventDefaultGoBackBehavior = false;
        }

        /// <summary>
        /// Message boxes close first in every scene type. Interaction popups are closed later by
        /// the OutGame and Other paths, but not by the InGame path.
        /// </summary>
        public void goBack(bool bybackButtonAtPhone)
        {
            if (Singleton<NetworkManager>.Instance.isInNetworkProcessing())
                return;


            if (popupManagerMessageBox.closeLastPopUp())
                return;

            SceneBase.SceneType type = SceneBase.currentScene.getSceneType();

            // During tutorials the phone back button never navigates. The main tutorial offers a
            // skip or a quit prompt. The sub tutorial asks to quit only in OutGame and otherwise
            // ignores the press.
            if (Singleton<DataManager>.Instance.IsLogin && bybackButtonAtPhone)
            {
                if (Singleton<DataManager>.Instance.isInMainTutorial())
                {
                    switch (type)
                    {
                        case SceneBase.SceneType.Other:
                            showQuitPopUp();
                            break;
                        case SceneBase.SceneType.OutGame:
                        case SceneBase.SceneType.InGame:
                            {
                                if (!showMainTutorialSkipConfirmPopUp())
                                {
                                    showQuitPopUp();
                                }
                            }
                            break;
                    }
                    return;
                }
                else if (Singleton<DataManager>.Instance.isInSubTutorial())
                {
                    switch (type)
                    {
                        case SceneBase.SceneType.OutGame:
                            {
                                showQuitPopUp();
                            }
                            break;
                    }
                    return;
                }
            }

            switch (type)
            {
                case SceneBase.SceneType.OutGame:
                    goBackOutGame();
                    break;

                case SceneBase.SceneType.InGame:
                    goBackInGame();
                    break;

                case SceneBase.SceneType.Other:
                    goBackOther();
                    break;
            }
        }

        void goBackOutGame()
        {
            if (popupManager.closeLastPopUp())
                return;

            if(checkCustomBehavior())
                return;

            // Sends BeforeSceneChangeByTopBar, then changes to the scene recorded by the last
            // SetCurrentScene event. With no scene recorded, it asks to quit instead.
            if (canToGoBack())
            {
                EventManager.Send(new BeforeSceneChangeByTopBar());
                SceneBase.currentScene.ChangeScene(previousSceneName, previousSceneParam);
            }
            else
            { 
                showQuitPopUp();
            }
        }

        void goBackInGame()
        {
            if(checkCustomBehavior())
                return;

            // Arena stages ask before quitting, Training quits at once, and other stage types go
            // to GameScene.goBack.
            var type = GameScene.Instance.getCurrentStageType();

            switch (type)
            {
                case Stage.Type.Arena:
                    {
                        showQuitPopUp();
                        break;
                    }
                case Stage.Type.Training:
                    {
                        GameScene.Instance.OnQuit();
                        break;
                    }
                default:
                    {
                        GameScene.Instance.goBack();
                        break;
                    }
            }
        }

        void goBackOther()
        {
            if (popupManager.closeLastPopUp())
                return;

            if(checkCustomBehavior())
                return;

            showQuitPopUp();
        }

        /// <summary>
        /// The flag is read right after the send, so a handler blocks the default only if it sets
        /// preventDefaultGoBackBehavior while the event is being delivered.
        /// </summary>
        private bool checkCustomBehavior()
        {
            preventDefaultGoBackBehavior = false;
            EventManager.Send<Coma.OutGame.Event.UIHistoryManagerBeforeGoBack>(new Coma.OutGame.Event.UIHistoryManagerBeforeGoBack(), false);

            if(preventDefaultGoBackBehavior)
                return true;

            return false;
        }

        public bool canToGoBack()
        {
            if (string.IsNullOrEmpty(previousSceneName))
                return false;

            return true;
        }
        
        void showQuitPopUp()
        {
            SceneBase.ShowMessage(Localization.Get("System.Game.Quit"), MessageBox.Type.QUIT, (bool result) =>
            {
                if (result)
                {
                    PublisherSDK.Instance.Quit();
                }
            });
        }

        /// <summary>
        /// Returns false outside the main tutorial or when no tutorial dialog is visible, so goBack
        /// falls back to the quit prompt. Otherwise it shows a skip confirmation and returns true
        /// whatever the answer.
        /// </summary>
        public bool showMainTutorialSkipConfirmPopUp()
        {
            if (!Singleton<DataManager>.Instance.isInMainTutorial())
                return false;

            //스킵 관련된 부분만 처리해준다.
            if (Singleton<DataManager>.Instance.uiLogicManager.common.dialogVisible == false)
                return false;

            TutorialStep step = Singleton<DataManager>.Instance.GetTutorialStep();

            switch (step)
            {
                case TutorialStep.Tutorial1:
                    {
                        SceneBase.ShowMessage(Localization.Get("Tutorial.Skip"), MessageBox.Type.YESNO, (bool result) =>
                        {
                            if (result)
                            {
                                Singleton<DataManager>.Instance.SetTutorialState(TutorialStep.Tutorial1); //이동하고자하는 스텝으로 셋팅한다.
                                SceneBase.DoChangeScene("PickMaster");                      //이미 Tutorial1의 상태가 PickMaster 이므로 바로 넘어가도 된다.
                            }
                        });
                        break;
                    }
                default:
                    {
                        SceneBase.ShowMessage(Localization.Get("Tutorial.Skip2"), MessageBox.Type.YESNO, (bool result) =>
                        {
                            if (result)
                            {
                                Singleton<DataManager>.Instance.SetTutorialState(TutorialStep.End); //이동하고자하는 스텝으로 셋팅한다.
                                SceneBase.DoChangeScene("Lobby");                                   //시나리오에 따라 Lobby에서 강제 이동시킨다.
                            }
                        });
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Popups of any type other than Interaction or MessageBox are not tracked.
        /// </summary>
        private void addPopUp(PopupBase popup)
        {
            removePopUp(popup);

            switch(popup.getPopUpType())
            {
                case PopupBase.PopUpType.Interaction:
                    popupManager.addPopUp(popup);
                    break;

                case PopupBase.PopUpType.MessageBox:
                    popupManagerMessageBox.addPopUp(popup);
                    break;
            }
        }

        private void removePopUp(PopupBase popup)
        {
            switch (popup.getPopUpType())
            {
                case PopupBase.PopUpType.Interaction:
                    popupManager.removePopUp(popup);
                    break;

                case PopupBase.PopUpType.MessageBox:
                    popupManagerMessageBox.removePopUp(popup);
                    break;
            }
        }

        /// <summary>
        /// Only one previous scene is kept; each scene change overwrites it before
        /// UIHistoryManagerDataChanged is sent.
        /// </summary>
        void OnSetCurrentScene(SetCurrentScene e)
        {
            previousSceneName = e.previous;
            previousSceneParam = e.previousSceneParam;

            EventManager.Send<UIHistoryManagerDataChanged>(new UIHistoryManagerDataChanged(), false);
        }

        void OnPopUpOpened(PopUpOpened e)
        {
            addPopUp(e.target);
        }

        void OnPopUpClosed(PopUpClosed e)
        {
            removePopUp(e.target);
        }
    }
}
