/*
 * Result popup for a disassembly. Rune_DisassembleResult_Open supplies the rune ID, the requested
 * amount and the powder gained. The "after" icon and effect slot get their powder sprite once in
 * Start, from the ItemTable entry found with type 0x12. _Show fills the "before" side from the
 * rune's item row and sets both counts. The popup is then shown with __UI_Container hidden, the
 * tweeners under __UI_Effect replay, and showUI reveals the container after __UI_EffectTime
 * seconds.
 */
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Data;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.Rune
{
    /// <summary>
    /// 룬 분해 결과 UI.
    /// </summary>
    public class RuneDisassembleResult : PopupBase
    {
        [Tooltip("RuneIcon 컴포넌트 (분해 전)")]
        public RuneIcon __UI_Before_RuneIcon;
        [Tooltip("RuneIcon 컴포넌트 (분해 후)")]
        public RuneIcon __UI_After_RuneIcon;

        [Tooltip("연출")]
        public Transform __UI_Effect;


        [Tooltip("연출 : 슬롯 (강화 이전)")]
        public UISprite __UI_Effect_SlotBefore;

        [Tooltip("연출 : 슬롯 (강화 이후)")]
        public UISprite __UI_Effect_SlotAfter;

        [Tooltip("전체 UI를 담고 있는 객체")]
        public GameObject __UI_Container;

        [Tooltip("연출 시간 (초 단위)")]
        public float __UI_EffectTime;

        /// <summary>
        /// Popup을 초기화합니다.
        /// 
        /// 이 메서드는 오브젝트 Instantiate 수행 직후 1회 호출되며, 내부에서 팝업 속성 값 및 외부 이벤트 리스너를 초기화합니다. 
        /// </summary>
        /// <param name="isAdditiveUI"> 
        /// 가산씬 여부. 
        /// <br/>true일 경우, 가산씬에 보여질 오브젝트입니다. 가산씬은 컨텐츠씬 상단에 그려집니다.
        /// </param>
        public override void Initialize(bool isAdditiveUI = false)
        {
            Reset();

            // 이벤트 핸들러
            EventManager.Add<Rune_DisassembleResult_Open>(OnDisassembleResultOpen);

            // Start()를 호출하기 위해 일단 active 시킵니다.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            int runePowderType = 0x12; // 파우더는 18로 고정되어 있음.

            var powderData = ItemTable.Find(x => x.type == runePowderType);

            if (powderData != null)
            {
                __UI_After_RuneIcon.SetSprite(powderData.itemIcon);
                // Path.GetFileName keeps only the last path segment of itemIcon, and that segment
                // is used as the sprite name.
                __UI_Effect_SlotAfter.spriteName = Path.GetFileName(powderData.itemIcon);
            }
        }

        private void Reset()
        {
            __UI_Before_RuneIcon.Reset();
            // Clears only the after count; the after sprite set in Start is kept across shows.
            __UI_After_RuneIcon.SetCount(0);
            __UI_Effect_SlotBefore.spriteName = string.Empty;

            // Hiding the container here means every _Show starts hidden until the effect time has
            // passed.
            __UI_Container.SetActive(false);
        }
        
        private void _Show(int requestRuneID, int requestRuneCount, int powderCount)
        {
            Reset();

            var tdItem = ItemTable.Get(requestRuneID);

            if (tdItem != null)
            {
                __UI_Before_RuneIcon.SetSprite(tdItem.itemIcon);
                __UI_Before_RuneIcon.SetCount(requestRuneCount);
                // If the rune has no item row, the before side stays blank, but the powder count
                // is still shown.
                __UI_Effect_SlotBefore.spriteName = Path.GetFileName(tdItem.itemIcon);
            }

            __UI_After_RuneIcon.SetCount(powderCount);

            Show();

            __UI_Effect.ReplayTweeners();

            // MonoBehaviour.Invoke finds showUI by its name string, so renaming that method would
            // stop the container from appearing.
            base.Invoke("showUI", __UI_EffectTime);
        }

        // 연출 끝난 이후.
        private void showUI()
        {
            __UI_Container.SetActive(true);
        }

        // Event --------------------------------------------------
        private void OnDisassembleResultOpen(Rune_DisassembleResult_Open e)
        {
            _Show(e.requestRuneID, e.requestRuneCount, e.powderCount);
        }
    }
}
