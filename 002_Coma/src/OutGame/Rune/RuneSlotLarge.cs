/*
 * One entry in the rune group list. SetData binds it to a RuneDeployTable row and names its sprite
 * "Rune" plus the row ID, e.g. Rune101. update refreshes its new-rune mark and picks the owned
 * color from the group's unequipped count.
 */
using UnityEngine;
using Coma.Data;
using Coma.OutGame.Rune;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Rune
{
    public class RuneSlotLarge : MonoBehaviour
    {
        [Tooltip("이미지")] 
        public UISprite __UI_Sprite;

        [Tooltip("이름")] 
        public UILabel __UI_Label_Name;

        [Tooltip("알림 마크")] 
        public GameObject __UI_GameObject_Notification;

        [Tooltip("보유한 룬이 있을때 색상")] public Color __UI_Color_Owned;
        [Tooltip("보유한 룬이 없을때 색상")] public Color __UI_Color_NotOwned;

        private int runeDeployID = -1;
        
        public void SetData(RuneDeployTable table)
        {
            runeDeployID = table.ID;
            __UI_Sprite.spriteName = $"Rune{table.ID}"; // ex) Rune101
            ZENMETORTextUtil.localize(__UI_Label_Name, table.runeGroupName);

            // 클릭 했을때 
            EventDelegate.Set(GetComponent<UIButton>().onClick, () =>
            {
                RuneGlobals.SelectRune(RuneGlobals.SelectSource.FROM_LARGE, table.ID);
            });
         
            update();
        }

        public void update()
        {
            __UI_GameObject_Notification.SetActive(SaveData.runeChecker.hasNewRune(runeDeployID));
            
            // A group with more than 0 unequipped runes gets the owned color; any other count gets
            // the not-owned color.
            if (DataManager.Instance.getRuneCountWithoutEquippedInGroup(runeDeployID) > 0)
            {
                __UI_Sprite.color = __UI_Color_Owned;
            }
            else
            {
                __UI_Sprite.color = __UI_Color_NotOwned;
            }
        }
    }
}
