/*
 * Runs the guild creation form. Awake reads the name-length bounds, the introduction limit and the
 * creation requirements from GlobalValueTable. It then sets up both inputs with limits, hint texts
 * and change handlers, and writes a requirements summary into the info label. Every edit passes
 * the field's text through UnicodeRange.Check, and introduction edits also refresh a "length/max"
 * counter. The duplication-check and create buttons both first check the name length against the
 * same table bounds. Create then asks for confirmation and, only on Yes, sends the name and
 * introduction through GuildUILogic.
 */
namespace Coma.OutGame.Guild
{
    using Coma.Data;
    using Coma.Utility;
    using System;
    using UnityEngine;

    public class ContentCreate : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        private void Awake()
        {
            // checkValidGuildName uses the values from 0x7d4 and 0x7d5 as the minimum and maximum
            // name length. The value from 0x7d6 caps the introduction and is also shown by
            // updateByInputText.
            int num = (int) GlobalValueTable.Get(0x7d4).valueNum;
            int num2 = (int) GlobalValueTable.Get(0x7d5).valueNum;
            int num3 = (int) GlobalValueTable.Get(0x7d6).valueNum;
            ZENMETORTextUtil.localize(this.uiElements.UILabel_GuildName, "UI.Guild.Create.GuildName", new object[0]);
            this.uiElements.UIInput_GuildName.value = string.Empty;
            // The input's character limit equals the maximum, so typing cannot exceed the upper
            // bound. A name shorter than the minimum is only caught by checkValidGuildName.
            this.uiElements.UIInput_GuildName.characterLimit = num2;
            this.uiElements.UIInput_GuildName.GetComponent<UILabel>().multiLine = false;
            ZENMETORTextUtil.localizeDefaultText(this.uiElements.UIInput_GuildName, "UI.Guild.Create.GuildName.Info", new object[] { num, num2 });
            // Add, not Set, appends the sanitizer to any onChange handlers the input already has.
            EventDelegate.Add(this.uiElements.UIInput_GuildName.onChange, new EventDelegate.Callback(this.sanitizeGuildName));
            ZENMETORTextUtil.localize(this.uiElements.UILabel_GuildIntroduction, "UI.Guild.Create.GuildIntroduction", new object[0]);
            this.uiElements.UIInput_GuildIntroduction.value = string.Empty;
            this.uiElements.UIInput_GuildIntroduction.characterLimit = num3;
            ZENMETORTextUtil.localizeDefaultText(this.uiElements.UIInput_GuildIntroduction, "UI.Guild.Create.GuildIntroduction.Info", new object[] { num3 });
            // Set first replaces the introduction's onChange handlers with the counter update,
            // then Add appends the sanitizer. On each change the counter therefore runs before the
            // text is filtered.
            EventDelegate.Set(this.uiElements.UIInput_GuildIntroduction.onChange, new EventDelegate.Callback(this.onChangeGuildIntroduction));
            EventDelegate.Add(this.uiElements.UIInput_GuildIntroduction.onChange, new EventDelegate.Callback(this.sanitizeGuildIntroduction));
            // The value was just cleared, so the counter starts at zero, for example "0/200" if
            // the table limit is 200.
            this.updateByInputText();
            // Each of the three values counts as absent at zero and present when positive, and the
            // chain picks one of eight keys for the combination. For example 10, 0 and 500 matches
            // the "Info.LevelCash" branch and formats with 10 and 500. A negative value matches no
            // branch and leaves UILabel_Info unchanged.
            int num4 = (int) GlobalValueTable.Get(0x7d1).valueNum;
            int num5 = (int) GlobalValueTable.Get(0x7d2).valueNum;
            int num6 = (int) GlobalValueTable.Get(0x7d3).valueNum;
            if (((num4 == 0) && (num5 == 0)) && (num6 == 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.None", new object[0]);
            }
            else if (((num4 > 0) && (num5 == 0)) && (num6 == 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.Level", new object[] { num4 });
            }
            else if (((num4 == 0) && (num5 > 0)) && (num6 == 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.GameMoney", new object[] { num5 });
            }
            else if (((num4 == 0) && (num5 == 0)) && (num6 > 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.Cash", new object[] { num6 });
            }
            else if (((num4 > 0) && (num5 > 0)) && (num6 == 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.LevelGameMoney", new object[] { num4, num5 });
            }
            else if (((num4 > 0) && (num5 == 0)) && (num6 > 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.LevelCash", new object[] { num4, num6 });
            }
            else if (((num4 == 0) && (num5 > 0)) && (num6 > 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.GameMoneyCash", new object[] { num5, num6 });
            }
            else if (((num4 > 0) && (num5 > 0)) && (num6 > 0))
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Info, "UI.Guild.Create.Info.LevelGameMoneyCash", new object[] { num4, num5, num6 });
            }
            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_DuplicationCheck, "UI.Guild.Create.CheckDuplication", new object[0]);
            EventDelegate.Set(this.uiElements.UIButton_DuplicationCheck.onClick, new EventDelegate.Callback(this.onClickDuplicationCheck));
            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Create, "UI.Guild.Create.CreateGuild", new object[0]);
            EventDelegate.Set(this.uiElements.UIButton_Create.onClick, new EventDelegate.Callback(this.onClickCreate));
        }

        private void sanitizeGuildName()
        {
            // Writes the filtered text back into the input after every name edit.
            this.uiElements.UIInput_GuildName.value = UnicodeRange.Check(this.uiElements.UIInput_GuildName.value);
        }

        private void onChangeGuildIntroduction()
        {
            this.updateByInputText();
        }

        private void sanitizeGuildIntroduction()
        {
            this.uiElements.UIInput_GuildIntroduction.value = UnicodeRange.Check(this.uiElements.UIInput_GuildIntroduction.value);
        }

        private void onClickDuplicationCheck()
        {
            // The name-exists request is sent only after the length check passes; null is passed
            // as its last argument.
            if (this.checkValidGuildName(this.uiElements.UIInput_GuildName.value))
            {
                GuildUILogic.Request_GuildNameIsExists(this.uiElements.UIInput_GuildName.value, null);
            }
        }

        private void onClickCreate()
        {
            if (this.checkValidGuildName(this.uiElements.UIInput_GuildName.value))
            {
                // The confirm message puts the requirement summary from UILabel_Info on the first
                // line and the localized confirm question on the second.
                SceneBase.ShowMessage(string.Format("{0}\n{1}", this.uiElements.UILabel_Info.text, Localization.Get("UI.Guild.Create.CreateConfirm")), MessageBox.Type.YESNO, delegate (bool result) {
                    if (result)
                    {
                        // Both inputs are read when Yes is chosen, not when the create button was
                        // clicked.
                        GuildUILogic.Request_GuildCreate(this.uiElements.UIInput_GuildName.value, this.uiElements.UIInput_GuildIntroduction.value, null);
                    }
                });
            }
        }

        /// <summary>
        /// Counts the introduction's UTF-16 characters (string.Length) against the table limit. For
        /// example, 35 characters with a limit of 200 shows "35/200".
        /// </summary>
        private void updateByInputText()
        {
            int length = this.uiElements.UIInput_GuildIntroduction.value.Length;
            int num = (int) GlobalValueTable.Get(0x7d6).valueNum;
            this.uiElements.UILabel_GuildIntroductionLength.text = string.Format("{0}/{1}", length, num);
        }

        /// <summary>
        /// Rejects null, or a length outside the inclusive range read from 0x7d4 and 0x7d5, and
        /// shows an error with both bounds. With bounds 2 and 12, names of 1 or 13 characters fail
        /// and 2 through 12 pass. An empty string fails whenever the minimum is above zero.
        /// </summary>
        private bool checkValidGuildName(string guildName)
        {
            int num = (int) GlobalValueTable.Get(0x7d4).valueNum;
            int num2 = (int) GlobalValueTable.Get(0x7d5).valueNum;
            if ((guildName == null) || (guildName.Length < num) || (guildName.Length > num2))
            {
                SceneBase.ShowMessage(Localization.Format("UI.Guild.Create.Error.GuildName", new object[] { num, num2 }), MessageBox.Type.OK, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serializable so the prefab can assign these references in the Inspector; Awake
        /// configures every one of them.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 길드 이름")]
            public UILabel UILabel_GuildName;
            [Tooltip("입력 텍스트 : 길드 이름")]
            public UIInput UIInput_GuildName;
            [Tooltip("중복 확인 버튼")]
            public UIButton UIButton_DuplicationCheck;
            [Tooltip("텍스트 : 소개")]
            public UILabel UILabel_GuildIntroduction;
            [Tooltip("텍스트 : 소개 입력 글자수")]
            public UILabel UILabel_GuildIntroductionLength;
            [Tooltip("입력 텍스트 : 소개")]
            public UIInput UIInput_GuildIntroduction;
            [Tooltip("텍스트 : 안내")]
            public UILabel UILabel_Info;
            [Tooltip("길드 만들기 버튼")]
            public UIButton UIButton_Create;
        }
    }
}
