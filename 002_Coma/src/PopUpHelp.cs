/*
 * Help popup for the OAD screens, opened each time an OAD_OpenHelp event arrives. Initialize
 * registers that listener and briefly activates the object, so Unity runs Awake and the content
 * text is localized before the first show. Start, on first show, localizes the title and OK
 * button, sets up the scroll view, and wires OK to Close. Each later OnEnable resets the scroll
 * position.
 */
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using System;
using UnityEngine;

namespace Coma
{
    namespace OutGame
    {
        namespace OAD
        {
            public class PopUpHelp : PopupBase
            {
                [Serializable]
                public struct UIElements
                {
                    [Tooltip("텍스트 : 제목")]
                    public UILabel UILabel_Title;

                    [Tooltip("텍스트 : 내용")]
                    public UILabel UILabel_Content;

                    [Tooltip("ScrollView : 내용")]
                    public UIScrollView UIScrollView_Content;

                    [Tooltip("버튼 : 확인")]
                    public UIButton UIButton_OK;
                }

                [Tooltip("UI 요소들")]
                public UIElements uiElements;

                private bool startCompleted;

                public override void Initialize(bool isAdditiveUI = false)
                {
                    EventManager.Add<OAD_OpenHelp>(e =>
                    {
                        Show(null);
                    });

                    // Awake runs on the first activation; deactivating right after keeps the popup
                    // hidden until Show is called.
                    gameObject.SetActive(true);
                    gameObject.SetActive(false);
                }

                protected override void Awake()
                {
                    base.Awake();
                    Coma.Utility.ZENMETORTextUtil.localize(uiElements.UILabel_Content, "UI.OAD.Help.Info");
                }

                protected override void Start()
                {
                    base.Start();

                    Coma.Utility.ZENMETORTextUtil.localize(uiElements.UILabel_Title, "Glossary.Help");

                    SBBUIScrollView.setScrollViewProps(uiElements.UIScrollView_Content);
                    uiElements.UIScrollView_Content.disableDragIfFits = true;
                    // Content that needs vertical scrolling is pinned to the top-left; shorter
                    // content is centered.
                    uiElements.UIScrollView_Content.contentPivot = (uiElements.UIScrollView_Content.shouldMoveVertically ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.Center);
                    uiElements.UIScrollView_Content.ResetPosition();

                    Coma.Utility.ZENMETORTextUtil.localizeButton(uiElements.UIButton_OK, "UI.Common.Ok");
                    EventDelegate.Set(uiElements.UIButton_OK.onClick, () =>
                    {
                        this.Close();
                    });

                    this.startCompleted = true;
                }

                protected override void OnEnable()
                {
                    base.OnEnable();

                    // Skipped before Start, which configures the scroll view and resets its
                    // position itself.
                    if (!this.startCompleted) return;

                    uiElements.UIScrollView_Content.ResetPosition();
                }
            }
        }
    }
}
