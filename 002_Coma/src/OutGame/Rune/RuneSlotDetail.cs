/*
 * One entry in the rune detail list, showing a rune's icon, its unequipped count and a new-rune
 * mark. A click selects the rune through RuneGlobals only when at least one copy is unequipped.
 * SetData refreshes everything from ItemTable and the account, and falls back to Reset when the
 * rune has no item row.
 */
using UnityEngine;
using Coma.Data;
using System.IO;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Rune
{
    public class RuneSlotDetail : MonoBehaviour
    {
        [Tooltip("알림")]
        public GameObject __UI_GameObject_Notification;

        [Tooltip("선택 표시")]
        public GameObject __UI_GameObject_Selection;
        
        [Tooltip("아이템 이미지")]
        public UISprite __UI_Sprite;

        [Tooltip("개수")]
        public UILabel __UI_Label_Count;

        private int _runeID = 0;
        /// <summary>
        /// 0 means no rune is assigned; Reset and an unknown rune ID both leave it at 0.
        /// </summary>
        public int runeID => _runeID;

        private bool _selected = false;

        void Awake()
        {
            Reset();
        }

        void Start()
        {
            // 버튼 클릭시 
            EventDelegate.Add(GetComponent<UIButton>().onClick, () =>
            {
                if (DataManager.Instance.getRuneCountWithoutEquipped(_runeID) > 0)
                {
                    RuneGlobals.SelectRune(RuneGlobals.SelectSource.FROM_DETAIL, -1, _runeID, -1);
                }
            });
        }

        public void Reset()
        {
            _runeID = 0;
            
            __UI_GameObject_Notification.SetActive(false);
            __UI_Sprite.spriteName = string.Empty;
            __UI_Label_Count.text = 0.ToString();

            SetSelected(false);
        }

        public void SetData(int runeID)
        {
            _runeID = runeID;

            ItemTable itemTable = ItemTable.Get(runeID);
            if(itemTable == null)
            {
                // Reset also clears _runeID, so an unknown ID leaves an empty entry that shows the
                // count "0".
                Reset();
                return;
            }

            __UI_GameObject_Notification.SetActive(SaveData.runeChecker.isNewRune(runeID));
            __UI_Sprite.spriteName = Path.GetFileName(itemTable.itemIcon);
            var count = DataManager.Instance.getRuneCountWithoutEquipped(_runeID); 
            __UI_Label_Count.text = count.ToString();
            {
                var color = __UI_Sprite.color;
                // A rune with no unequipped copies is dimmed to alpha 0.3. If such an entry was
                // selected, it also loses its highlight.
                color.a = count > 0 ? 1f : 0.3f;
                __UI_Sprite.color = color;
            }

            if (_selected && count <= 0)
            {
                SetSelected(false);
            }
        }

        public void SetSelected(bool selected)
        {
            _selected = selected;
            __UI_GameObject_Selection.SetActive(selected);
        }
    }
}
