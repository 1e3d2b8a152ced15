/*
 * Shows today's image popups one after another, each with a skip-for-today toggle and an optional
 * shortcut button. Show opens only when todaySkip reports popups, then starts ProcessPopups. That
 * coroutine sets up each popup, requests its image and waits frame by frame until closeChecked is
 * set by the close button, a checked toggle or CloseIfPossible. OnDownloadTextureFinish fills the
 * texture when the current image arrives, and the popup closes after the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coma.Data;
using UnityEngine;
using Coma.OutGame.Event;
using Coma.Utility;
using CommonDataClass;
using Coma.Game.GUI;

namespace Coma.OutGame
{
	public class ImagePopup : PopupBase
	{
		[Serializable]
		public struct Attributes
		{
			public GameObject window;
			public UITexture texture;
			public UIToggle togle;
			public UIButton shortcutButton;
			public UILabel shortcutLabel;
			public UIButton closeButton;
		}

		public Attributes attributes;

        DC_IMAGEPOPUP imagePopup;
        bool closeChecked;

        #region MonoBehaviour

        protected override void Start()
        {
            base.Start();

            EventManager.Add<DownloadTextureFinish>(OnDownloadTextureFinish);
        }

        #endregion

        #region PopupBase
        /// <summary>
        /// Marks the current image as done so ProcessPopups moves on, and returns true.
        /// </summary>
        public override bool CloseIfPossible()
        {
            closeChecked = true;
            return true;
        }

        #endregion

        #region public

        public void Show()
		{
			if(SaveData.todaySkip.IsPopupExist())
			{
                base.Show(null);

                SaveData.todaySkip.SetOpened();

                StartCoroutine(ProcessPopups());
			}
		}

		#endregion

        IEnumerator ProcessPopups()
        {
            List<DC_IMAGEPOPUP> popups = SaveData.todaySkip.GetPopups();

            for(int i = 0; i < popups.Count; i++)
            {
                imagePopup = popups[i];

                // Groups the user chose to skip today are passed over without showing.
                if(SaveData.todaySkip.GetTodaySkip(imagePopup.group))
                    continue;

                attributes.texture.mainTexture = null;
                attributes.window.transform.ReplayTweeners();

                // Cleared for each image so one dismissal advances only one popup.
                closeChecked = false;

                attributes.togle.value = false;
                EventDelegate.Set(attributes.closeButton.onClick, () =>
                {
                    closeChecked = true;
                });

                EventDelegate.Set(attributes.togle.onChange, () =>
                {
                    // The skip flag is stored on every change, so unchecking clears it again, and
                    // checking also dismisses the current image.
                    SaveData.todaySkip.SetTodaySkip(imagePopup.group, UIToggle.current.value);
                    if(UIToggle.current.value == true)
                    {
                        closeChecked = true;
                    }
                });

                // Type 2 opens the store on its Cash tab and type 1 opens btlink. Other types set
                // no handler or label here.
                switch(imagePopup.type)
                {
                    case 2:
                        EventDelegate.Set(attributes.shortcutButton.onClick, () =>
                        {
                            SceneBase.DoChangeScene("Store", new SceneParam()
                            {
                                { "TabName", "Cash" }
                            });
                        });
                        ZENMETORTextUtil.localize(attributes.shortcutLabel, "ImagePopUp. Button.Shop");
                        break;
                    case 1:
                        EventDelegate.Set(attributes.shortcutButton.onClick, () =>
                        {
                            Application.OpenURL(imagePopup.btlink);
                        });
                        ZENMETORTextUtil.localize(attributes.shortcutLabel, "ImagePopUp. Button.EventLink");
                        break;
                }

                Singleton<SystemUtil>.Instance.RequestWebTexture(imagePopup.imagelink);

                while(!closeChecked)
                {
                    yield return 0;
                }
            }

            Close();
        }

        void OnDownloadTextureFinish(DownloadTextureFinish e)
        {
            // Downloads are matched by URL to the image now shown, so a late texture from an
            // earlier popup is ignored.
            if(imagePopup != null && !string.IsNullOrEmpty(imagePopup.imagelink)
                && imagePopup.imagelink.Equals(e.url) && e.texture != null)
            {
                attributes.texture.mainTexture = e.texture;
            }
        }
	}
}
