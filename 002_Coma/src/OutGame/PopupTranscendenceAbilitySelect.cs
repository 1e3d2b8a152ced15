/*
 * Popup for spreading transcendence points over six stats. Initialize subscribes to the open event
 * and hides the object. Opening shows the popup and then calls startPointDistribution on the
 * shared transcendence state. Start binds the six rows to stat types 1 to 6, wires Reset, OK and
 * Cancel to that state, and subscribes to change events that redraw every row and the
 * remaining/total points. OK and Cancel pass true or false to endPointDistribution and close only
 * in its completion callback.
 */
using System;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame
{
    public class PopupTranscendenceAbilitySelect : PopupBase
    {
        /// <summary>
        /// list_item must hold at least this many rows, since Start and updateScreen index it up to
        /// this count.
        /// </summary>
        private const int ABILITY_COUNT = 6;

        [Serializable]
		public struct UIElements
		{
		    public UILabel text_title;

		    public PopupTranscendenceAbilityItem[] list_item;

            public UILabel text_point_title;
            public UILabel text_point_value;

            public UIButton button_ok;
            public UIButton button_cancel;
            public UIButton button_reset;
        }

		public UIElements uiElements;

		public override void Initialize(bool isAdditiveUI = false)
		{
			base.Initialize(isAdditiveUI);

            EventManager.Add<OutGame.UILogicEvent.MasterInfo_OpenTranscendenceAbilitySelect>(OnOpenTranscendenceAbilitySelect);

			gameObject.SetActive(false);
		}

		protected override void Start()
		{
		    base.Start();

		    uiElements.text_point_title.localize("UI.MasterInfo.Transcendence.AbilityPopUp.Point");
            uiElements.text_title.localize("UI.MasterInfo.Transcendence.AbilityPopUp.Title");
            for (int i = 0; i < ABILITY_COUNT; ++i)
            {
                // Row i gets the stat type with value i+1, so type value 0 is never bound; row 0
                // gets (TranscendStatType)1.
                uiElements.list_item[i].init((CommonDataClass.TranscendStatType)(i + 1));
            }

            uiElements.button_reset.localizeButton("UI.Common.Reset");
            EventDelegate.Set(uiElements.button_reset.onClick, () =>
            {
                Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.reset();
            });
		    
            uiElements.button_ok.localizeButton("UI.Common.Ok");
            EventDelegate.Set(uiElements.button_ok.onClick, () =>
                {
                    // Close runs only from the completion callback, so the popup stays open until
                    // endPointDistribution calls back.
                    Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.endPointDistribution(true, () =>
                        {
                            Close();
                        });
                });
            uiElements.button_cancel.localizeButton("UI.Common.Cancel");
            EventDelegate.Set(uiElements.button_cancel.onClick, () =>
                {
                    Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.endPointDistribution(false, () =>
                        {
                            Close();
                        });
                });

            // These subscriptions exist only once Start has run after the first activation. The
            // updateScreen call below picks up changes made before then, such as
            // startPointDistribution on the first open.
            EventManager.Add<UILogicEvent.MasterInfo_TranscendenceChanged>(OnTranscendenceChanged);
            EventManager.Add<UILogicEvent.MasterInfo_TranscendencePointChanged>(OnTranscendencePointChanged);

            updateScreen();
		}

        private void updateScreen()
        {
            for (int i = 0; i < ABILITY_COUNT; ++i)
            {
                uiElements.list_item[i].update();
            }

            int totalPoint = Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.getTotalPoint();
            int usedPoint = Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.getUsedPoint();

            // Shows remaining over total points: a total of 20 with 8 used shows "12/20".
            uiElements.text_point_value.text = string.Format("{0}/{1}", (totalPoint - usedPoint).currencyFormat(), totalPoint.currencyFormat());
        }

        private void OnOpenTranscendenceAbilitySelect(UILogicEvent.MasterInfo_OpenTranscendenceAbilitySelect e)
        {            
            Show(null);
            Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.startPointDistribution();
        }

        private void OnTranscendenceChanged(UILogicEvent.MasterInfo_TranscendenceChanged e)
        {
            updateScreen();
        }

        private void OnTranscendencePointChanged(UILogicEvent.MasterInfo_TranscendencePointChanged e)
        {
            updateScreen();
        }
    }
}
