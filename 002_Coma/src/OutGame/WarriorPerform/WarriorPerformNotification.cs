/*
 * Shows the results of returned masters as a popup queue, one master and reward pair at a time.
 * Pairs arrive through the notification-open event and are added to two parallel lists. If the
 * popup is hidden, the first pair is shown at once. Each OK press shows the next pair. When the
 * lists are empty or their lengths differ, the popup closes and resets its widgets. Pairs that
 * arrive while it is open wait in the queue and are shown on later OK presses.
 */
using Coma;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.WarriorPerform
{
    public class WarriorPerformNotification : PopupBase
    {
        [Tooltip("마스터 이미지")]
        public UISprite __UI_Texture_Master;
        [Tooltip("마스터 이름")]
        public UILabel __UI_Label_Name;
        [Tooltip("마스터 레벨")]
        public UILabel __UI_Label_Level;
        [Tooltip("경험치 텍스트")]
        public UILabel __UI_Label_Exp;
        [Tooltip("경험치 막대")]
        public UISprite __UI_GameObject_Exp;
        [Tooltip("보상 슬롯")]
        public RewardSlot __UI_RewardSlot;
        [Tooltip("확인 버튼")]
        public UIButton __UI_Button_OK;

        /// <summary>
        /// This list and reward_drop_item are parallel queues. Index 0 of each makes up the pair
        /// shown next.
        /// </summary>
        List<CharGameResource> char_list;
        List<RewardDropItem> reward_drop_item;

        // Use this for initialization
        public override void Initialize(bool isAdditiveUI)
        {
            char_list = new List<CharGameResource>();
            reward_drop_item = new List<RewardDropItem>();

            EventDelegate.Add(__UI_Button_OK.onClick, DoClose);
            EventManager.Add<WarriorPerform_WarriorPerformNotificationOpen>(OnOpenWarriorPerformNotification);

            // Briefly turning the object on and then off lets Unity run its component startup
            // while the popup stays hidden until an event fills it.
            if (isAdditiveUI)
            {
                gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
            else
            {
                Show();
            }
        }

        void _Show()
        {
            showNext();
            Show();
        }

        void showNext()
        {
            // Mismatched queue lengths end the sequence the same way as an empty queue. Both
            // queues are cleared and the popup closes.
            if (char_list.Count == 0 || reward_drop_item.Count == 0 || char_list.Count != reward_drop_item.Count)
            {
                Close();
                Reset();
                return;
            }

            CharGameResource charData = char_list[0];
            RewardDropItem rewardData = reward_drop_item[0];
            char_list.RemoveAt(0);
            reward_drop_item.RemoveAt(0);

            UpdateData(charData, rewardData);
        }

        void Reset()
        {
            char_list.Clear();
            reward_drop_item.Clear();

            __UI_Texture_Master.spriteName = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_Name, null);
            ZENMETORTextUtil.localize(__UI_Label_Level, null);
            setPercent(0f);
            __UI_RewardSlot.Reset();
        }

        private void UpdateData(CharGameResource charData, RewardDropItem rewardData)
        {
            Master masterTable = Master.Get(charData.sid);
            if (masterTable == null)
            {
                __UI_Texture_Master.spriteName = string.Empty;
                ZENMETORTextUtil.localize(__UI_Label_Name, null);
            }
            else
            {
                __UI_Texture_Master.spriteName = Path.GetFileName(masterTable.icon);
                ZENMETORTextUtil.localize(__UI_Label_Name, masterTable.name);
            }

            // When there is no level row, needExp stays 1, so the ratio equals the raw exp value.
            int needExp = 1;
            LevelMaster masterStatusTable = LevelMaster.Get(charData.lv);
            if (masterStatusTable != null)
            {
                needExp = masterStatusTable.needExp;
            }

            ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", charData.lv);
            // Example: exp 50 with needExp 200 gives 0.25. This is shown as a whole percent and
            // fills a quarter of the bar.
            setPercent(((float)charData.exp) / ((float)needExp)); 
            __UI_RewardSlot.SetReward(rewardData);
        }

		void setPercent(float ratio)
		{
			// "P0" formats the ratio as a whole percent. The culture decides the exact spacing and
			// symbol.
			__UI_Label_Exp.text = ratio.ToString("P0");
			__UI_GameObject_Exp.fillAmount = ratio;
		}
		
        void OnOpenWarriorPerformNotification(WarriorPerform_WarriorPerformNotificationOpen e)
        {
            // An event is ignored unless both lists are present, non-empty and the same length.
            // This keeps the queues paired.
            if (e.char_list == null || e.char_list.Count == 0 ||
                e.reward_drop_item == null || e.reward_drop_item.Count == 0 ||
                e.char_list.Count != e.reward_drop_item.Count)
            {
                return;
            }

            char_list.AddRange(e.char_list);
            reward_drop_item.AddRange(e.reward_drop_item);

            // If the popup is already showing, the new pairs only join the queue and are reached
            // by pressing OK.
            if(gameObject.activeSelf == false)
            {
                _Show();
            }
        }

        void DoClose()
        {
            showNext();
        }
    }
}
