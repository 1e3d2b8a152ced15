/*
 * The rune group list panel, which also shows the rune powder count. Start binds the RuneSlotLarge
 * children to RuneDeployTable rows in order and shows the count. Account updates refresh the
 * count, and closing the detail view refreshes every slot's mark and color.
 */
using UnityEngine;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.OutGame.Rune;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.Rune
{
    public class RuneLarge : ZENMETORContainerBase
    {
        [Tooltip("제목")]
        public UILabel __UI_Label_Title;

        [Tooltip("룬 가루")]
        public UILabel __UI_Label_RunePowder;

        [Tooltip("룬 슬롯 12개를 담고 있는 컨테이너")]
        public GameObject __UI_RuneSlotLargeContainer;

        private RuneSlotLarge[] runeSlotLargeArray;
        
        void Start()
        {
            // 룬 슬롯 데이타 설정 
            runeSlotLargeArray = __UI_RuneSlotLargeContainer.GetComponentsInChildren<RuneSlotLarge>(true);

            // The lookup above passes true, so inactive children are found too. Slot i gets row i,
            // and slots past the row count are hidden; 12 slots and 10 rows leave the last 2
            // hidden.
            var count = RuneDeployTable.table.Count;
            for (int i = 0, iCount = runeSlotLargeArray.Length; i < iCount; i++)
            {
                if (i < count)
                {
                    runeSlotLargeArray[i].SetData(RuneDeployTable.table[i]);
                    runeSlotLargeArray[i].gameObject.SetActive(true);
                }
                else
                {
                    runeSlotLargeArray[i].gameObject.SetActive(false);
                }
            }

            // 룬 가루 개수 설정
            updateRunePowder();

            // event subscription...
            EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
            EventManager.Add<Rune_DetailClosed>(OnDetailClosed);
        }

        private void updateRunePowder()
        {
            // Shown with group separators and no decimals, so 12345 reads "12,345" under an
            // English culture.
            __UI_Label_RunePowder.text = DataManager.Instance.accountInfo.rune_upg_cnt.ToString("N0");
        }

        private void OnUpdateAccountInfo(UpdateAccountInfo e)
        {
            updateRunePowder();
        }

        private void OnDetailClosed(Rune_DetailClosed e)
        {
            for (int i = 0, iCount = runeSlotLargeArray.Length; i < iCount; i++)
            {
                runeSlotLargeArray[i].update();
            }
        }
    }
}
