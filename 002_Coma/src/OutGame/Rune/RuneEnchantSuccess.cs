/*
 * Shows the before-and-after result popup of a rune enchant when a Rune_EnchantSuccessOpen event
 * arrives. The handler passes the requested and resulting rune IDs and counts to _Show. _Show
 * clears every widget through Reset, fills each side from its ItemTable row, opens the popup and
 * replays the effect tweens. The details container stays hidden until __UI_EffectTime seconds
 * later, when a delayed Invoke of showUI reveals it, so the effect plays before the result
 * appears.
 */
using UnityEngine;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using System.IO;

namespace Coma.OutGame.Rune
{
    public class RuneEnchantSuccess : PopupBase
    {
        [Tooltip("RuneIcon 컴포넌트 (강화 전)")]
        public RuneIcon __UI_Before_RuneIcon;
        
        [Tooltip("룬 이름 (강화 전)")]
        public UILabel __UI_Before_Label_Name;
        
        [Tooltip("룬 효과 (강화 전)")]
        public UILabel __UI_Before_Label_Effect;
        
        [Tooltip("RuneIcon 컴포넌트 (강화 후)")]
        public RuneIcon __UI_After_RuneIcon;

        [Tooltip("룬 이름 (강화 후)")]
        public UILabel __UI_After_Label_Name;

        [Tooltip("룬 효과 (강화 후)")]
        public UILabel __UI_After_Label_Effect;
        
        [Tooltip("연출")]
        public Transform __UI_Effect;

        [Tooltip("연출 : 슬롯 (강화 이전)")]
        public UISprite __UI_Effect_SlotBefore;
        
        [Tooltip("연출 : 슬롯 (강화 이후)")]
        public UISprite __UI_Effect_SlotAfter;
        
        [Tooltip("전체 UI를 담고 있는 객체")]
        public GameObject __UI_Container;

        [Tooltip("연출 시간 (초 단위)")]
        public float __UI_EffectTime = 0f;
        
        public override void Initialize(bool isAdditiveUI = false)
        {
            // The subscription is made while the object is still inactive. The SetActive
            // true/false pair lets Unity run the object's activation callbacks once, while the
            // popup stays hidden until an event opens it.
            EventManager.Add<Rune_EnchantSuccessOpen>(OnEnchantSuccessOpen);
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
        
        private void Reset()
        {
            // before
            __UI_Before_RuneIcon.Reset();
            ZENMETORTextUtil.localize(__UI_Before_Label_Name);
            ZENMETORTextUtil.localize(__UI_Before_Label_Effect);
            
            // after
            __UI_After_RuneIcon.Reset();
            ZENMETORTextUtil.localize(__UI_After_Label_Name);
            ZENMETORTextUtil.localize(__UI_After_Label_Effect);
         
            // UI 연출
            __UI_Effect_SlotBefore.spriteName = string.Empty;
            __UI_Effect_SlotAfter.spriteName = string.Empty;
            // The container is hidden on every reset and is only shown again by showUI after the
            // effect delay.
            __UI_Container.SetActive(false);
        }

        // Show
        private void _Show(int requestRuneID, int requestRuneCount, int successRuneID, int successRuneCount)
        {
            // Reset runs first so that a side whose ItemTable row is missing stays blank instead
            // of keeping the previous enchant's data.
            Reset();
            
            // before
            {
                ItemTable dataBefore = ItemTable.Get(requestRuneID);
                if (dataBefore != null)
                {
                    __UI_Before_RuneIcon.SetSprite(dataBefore.itemIcon);
                    __UI_Before_RuneIcon.SetCount(requestRuneCount);
                    ZENMETORTextUtil.localize(__UI_Before_Label_Name, dataBefore.itemName);
                    ZENMETORTextUtil.localizeFunc(__UI_Before_Label_Effect, () => RuneGlobals.GetAbilityText(dataBefore));
                    // The effect slot takes only the file name of the icon path, so
                    // "Icons/Rune101" gives "Rune101", the same name RuneIcon.SetSprite derives.
                    __UI_Effect_SlotBefore.spriteName = Path.GetFileName(dataBefore.itemIcon);
                }
            }
            
            // after
            {
                ItemTable dataAfter = ItemTable.Get(successRuneID);
                if (dataAfter != null)
                {
                    __UI_After_RuneIcon.SetSprite(dataAfter.itemIcon);
                    __UI_After_RuneIcon.SetCount(successRuneCount);
                    ZENMETORTextUtil.localize(__UI_After_Label_Name, dataAfter.itemName);
                    ZENMETORTextUtil.localizeFunc(__UI_After_Label_Effect, () => RuneGlobals.GetAbilityText(dataAfter));
                    __UI_Effect_SlotAfter.spriteName = Path.GetFileName(dataAfter.itemIcon);
                }
            }

            Show();
            
            // The tweens restart first and showUI is scheduled after them; with __UI_EffectTime at
            // 1.5, the details appear 1.5 seconds after the effect restarts.
            __UI_Effect.ReplayTweeners();
            this.Invoke("showUI", __UI_EffectTime);
        }

        private void showUI()
        {
            __UI_Container.SetActive(true);
        }
        
        // event handler...
        
        private void OnEnchantSuccessOpen(Rune_EnchantSuccessOpen e)
        {
            _Show(e.requestRuneID, e.requestRuneCount, e.successRuneID, e.successRuneCount);
        }
    }
}
