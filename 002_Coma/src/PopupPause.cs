/*
 * Drives the in-game pause window and its sound and quality options. It stays unusable until the
 * intro ends, and input is refused during the tutorial, while a dialog is open or while the
 * window's scale tween is playing. Pausing shows the window, plays the tween forward and sends
 * GamePause(true). Resuming plays it in reverse and sends GamePause(false). The window is hidden
 * only when the tween finishes, so actualVisible holds the target state while the object's active
 * flag can lag behind it.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game;
using Coma.Game.Event;
using Coma.Utility;
using Coma.Game.GUI;
using Coma.OutGame;
using Coma.OutGame.Event;

namespace Coma
{
    namespace Game.GUI
    {
        public class PopupPause : ZENMETORContainerBase
        {
            /// <summary>
            /// False until IntroEnd arrives, which blocks every gated action before then.
            /// </summary>
            private bool bEnabled = false;
            /// <summary>
            /// Set when a pause or resume tween starts and cleared when it finishes, so a second
            /// press cannot interrupt the animation.
            /// </summary>
            private bool ignoreButtonPress;
            private bool actualVisible;

            TweenScale     tweenScale;

            public override void Initialize(bool isAdditiveUI = false)
            {
                // Starts hidden and subscribes to the menu and intro events.
                setVisible(false);

                EventManager.Add<InGameMenuPopUp>(OnInGameMenuPopUp);
                EventManager.Add<IntroEnd>(OnIntroEnd);
            }

            void Awake()
            {
                UIToggle bgmToggle = transform.FindComponent<UIToggle>("Window/BGMToggle");
                UIToggle sfxToggle = transform.FindComponent<UIToggle>("Window/SFXToggle");

                // Toggles show "sound on", so each one is the inverse of the stored mute flag.
                bgmToggle.value = !SaveData.option.bgmMute;
                sfxToggle.value = !SaveData.option.sfxMute;

                tweenScale = transform.FindComponent<TweenScale>("Window");

                // Tween completion is the point where visibility is settled and input is reopened.
                EventDelegate.Set(tweenScale.onFinished, OnFinishedTweening);
            }

            private bool canToUse()
            {
                if (DataManager.Instance.isInMainTutorial())
                {
                    return false;
                }

                if (DataManager.Instance.uiLogicManager.common.dialogVisible)
                {
                    return false;
                }

                if (false == bEnabled)
                {
                    return false;
                }

                if (ignoreButtonPress)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// The match being finished or a core splash showing blocks pausing even when canToUse
            /// would allow it.
            /// </summary>
            public void OnPause()
            {
                if (DataManager.Instance.uiLogicManager.inGame.finished ||
                    DataManager.Instance.uiLogicManager.inGame.coreSplash)
                {
                    return;
                }


                if (actualVisible)
                {
                    return;
                }

                if (!canToUse())
                {
                    return;
                }

                actualVisible = true;
                ignoreButtonPress = true;

                // The object is activated before the tween starts, since the tween cannot animate
                // an inactive window.
                setVisible(true);

                tweenScale.PlayForward();
                // The reset comes after choosing the direction, so the tween restarts from the
                // start of that direction.
                tweenScale.ResetToBeginning();
                tweenScale.enabled = true;

                EventManager.Send(new GamePause(true));
            }

            public void OnResume()
            {
                if (!actualVisible)
                {
                    return;
                }

                if (!canToUse())
                {
                    return;
                }

                // Only the target state changes here; the window stays active through the reverse
                // tween and OnFinishedTweening hides it.
                actualVisible = false;
                ignoreButtonPress = true;

                tweenScale.PlayReverse();
                tweenScale.ResetToBeginning();
                tweenScale.enabled = true;

                EventManager.Send(new GamePause(false));
            }

            public void OnQuit()
            {
                if (!canToUse()) 
                {
                    return;
                }

                GameScene.Instance.OnQuit();
            }

            public void OnBGMToggle()
            {
                if (!canToUse()) 
                {
                    return;
                }

                // UIButton.current is the control that raised this call; a checked toggle means
                // music on, so mute is its inverse.
                var toggle = UIButton.current.GetComponent<UIToggle>().value;

                SaveData.option.bgmMute = !toggle;
                SaveData.SaveOption();

                // The option is broadcast with the current quality value, so listeners reapply all
                // settings, including the new mute state.
                EventManager.Send(new ApplyOption(SaveData.option.graphicQuality));

            }

            public void OnSFXToggle()
            {
                if (!canToUse()) 
                {
                    return;
                }

                var toggle = UIButton.current.GetComponent<UIToggle>().value;

                SaveData.option.sfxMute = !toggle;
                SaveData.SaveOption();

                EventManager.Send(new ApplyOption(SaveData.option.graphicQuality));
            }

            private void OnFinishedTweening()
            {
                setVisible(actualVisible);
                ignoreButtonPress = false;
            }

            public void OnChangeLanguage()
            {
            }
            public void OnQualityHigh()
            {
                // Quality handlers only save the choice; no ApplyOption is sent from here.
                SaveData.option.graphicQuality = (int)Option.Qualilty.best;
                SaveData.SaveOption();
            }
            public void OnQualityNormal()
            {
                SaveData.option.graphicQuality = (int)Option.Qualilty.good;
                SaveData.SaveOption();

            }
            public void OnQualityLow()
            {
                SaveData.option.graphicQuality = (int)Option.Qualilty.fast;
                SaveData.SaveOption();

            }


            private void setVisible(bool visible)
            {
                gameObject.SetActive(visible);
            }



            /// <summary>
            /// A toggle request flips the window based on whether it is active; any other request
            /// only opens it. During a closing tween the window is still active, but
            /// ignoreButtonPress already makes canToUse reject the request.
            /// </summary>
            private void OnInGameMenuPopUp(InGameMenuPopUp e) {
                if(!canToUse()){
                    return;
                }
                if(e.toggle){
                    if(gameObject.activeSelf){
                        OnResume();
                    }else{
                        OnPause();
                    }
                }else{
                    OnPause();
                }

            }
            private void OnIntroEnd(IntroEnd data)
            {
                bEnabled = true;
            }
        }
    }
}
