/*
 * Lets the player edit either the guild comment or the guild introduction in one shared input
 * popup, opened through the Guild_OpenGuildTextEdit event. Open picks the mode, the character
 * limit and the starting text from the current guild. Every edit filters the input and refreshes a
 * length counter. OK passes the text to GuildGlobals for the chosen field and closes the popup
 * right away.
 */
using System;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame.Guild
{
	public class PopUpGuildTextEdit : PopupBase
	{
        [Serializable]
        public struct UIElements
        {

            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;

            [Tooltip("입력 텍스트 : 내용")]
            public UIInput UIInput_Text;

            [Tooltip("텍스트 : 입력 글자수")]
            public UILabel UILabel_TextLength;

            [Tooltip("확인 버튼")]
            public UIButton UIButton_OK;

            [Tooltip("취소 버튼")]
            public UIButton UIButton_Cancel;
        }

        [Tooltip("UI 요소들")]
        public PopUpGuildTextEdit.UIElements uiElements;

        /// <summary>
        /// This flag picks which guild field OK writes to. It is set on each Open.
        /// </summary>
        private bool isComment;

		/// <summary>
		/// This value is the divisor in the counter and the input's character limit. It stays 0
		/// until the first Open.
		/// </summary>
		private int textMaxLength;

        //
        // Public Methods

        public override void Initialize(bool isAdditiveUI = false)
        {
            EventManager.Add<UILogicEvent.Guild_OpenGuildTextEdit>(new EventManager.Handler<UILogicEvent.Guild_OpenGuildTextEdit>(this.OpenGuildTextEdit));
            EventManager.Add<UILogicEvent.Guild_CloseAllPopUp>(new EventManager.Handler<UILogicEvent.Guild_CloseAllPopUp>(this.OnCloseAllPopUp));

            gameObject.SetActive(true); // NGUI가 컴포넌트가 Awake로 초기화되지 않아 크래시가 발생하므로 강제로 한번 종료했다가 킨다.
            gameObject.SetActive(false);
        }

        //
        // Implements MonoBehaviour

        protected override void Awake()
        {
            base.Awake();

            ZENMETORTextUtil.localize(uiElements.UILabel_Title);
            uiElements.UIInput_Text.value = string.Empty;
            EventDelegate.Set(uiElements.UIInput_Text.onChange, delegate()
            {
                // The filtered text is written back before counting, so the counter reflects what
                // remains after UnicodeRange.Check.
                uiElements.UIInput_Text.value = UnicodeRange.Check(uiElements.UIInput_Text.value);
                updateByInputText();
            });
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_OK, "UI.Common.Ok");
            EventDelegate.Set(uiElements.UIButton_OK.onClick, delegate()
            {
                // The popup closes right after the change is handed to GuildGlobals, without
                // waiting for any result.
                if (isComment)
                {
                    GuildGlobals.changeGuildPropertyComment(uiElements.UIInput_Text.value);
                }
                else
                {
                    GuildGlobals.changeGuildPropertyIntroduction(uiElements.UIInput_Text.value);
                }
                Close();
            });
            ZENMETORTextUtil.localizeButton(uiElements.UIButton_Cancel, "UI.Common.Cancel");
            EventDelegate.Set(uiElements.UIButton_Cancel.onClick, delegate()
            {
                Close();
            });
        }

        //
        // Private Methods

        private void Open(bool isComment)
        {
            Show();

            this.isComment = isComment;
            if (isComment)
            {
                ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.Guild.TextEdit.Comment");
				// The comment limit is read from global value table entry 2007 and truncated to
				// int. The introduction uses entry 2006.
				this.textMaxLength = (int)GlobalValueTable.Get(2007).valueNum;
                uiElements.UIInput_Text.characterLimit = textMaxLength;
                ZENMETORTextUtil.localizeDefaultText(uiElements.UIInput_Text, "UI.Guild.TextEdit.CommentDefault", new object[] { textMaxLength });                
                // In comment mode, the input starts from the guild's notice text.
                uiElements.UIInput_Text.value = DataManager.Instance.guild.guild.notice;
            }
            else
            {
                ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.Guild.TextEdit.Introduction");
				this.textMaxLength = (int)GlobalValueTable.Get(2006).valueNum;
                uiElements.UIInput_Text.characterLimit = textMaxLength;
                ZENMETORTextUtil.localizeDefaultText(uiElements.UIInput_Text, "UI.Guild.TextEdit.IntroductionDefault", new object[] { textMaxLength });
                uiElements.UIInput_Text.value = DataManager.Instance.guild.guild.introduce;
            }
            // The counter is refreshed once here, after the starting text is set, so it is correct
            // before any edit.
            updateByInputText();
        }

        private void updateByInputText()
        {
            int textLength = uiElements.UIInput_Text.value.Length;
            // For example, 12 typed characters under a 50 limit shows "12/50".
            uiElements.UILabel_TextLength.text = string.Format("{0}/{1}", textLength, textMaxLength);
        }

        //
        // Event Listeners
        private void OpenGuildTextEdit(UILogicEvent.Guild_OpenGuildTextEdit e)
        {
            Open(e.isComment);
        }

        private void OnCloseAllPopUp(UILogicEvent.Guild_CloseAllPopUp e)
        {
            Close();
        }
	}
}
