using CommonDataClass;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Data;
using Newtonsoft.Json.Linq;
using System.Text;
using UnityEngine;

namespace Coma.OutGame.Rune
{
    /// <summary>
    /// 룬 효과 요약 UI.
    /// </summary>
    public class RuneEffect : PopupBase
    {
        [Tooltip("제목 12개")]
        public UILabel[] __UI_Label_TitleArray;

        [Tooltip("값 12개")]
        public UILabel[] __UI_Label_ValueArray;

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
            // 이벤트 핸들러
            EventManager.Add<Rune_EffectOpen>(OnEffectOpen);

            // Start()를 호출하기 위해 일단 active 시킵니다.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        // Event --------------------------------------------------

        private void _Show()
        {
            // Seven equipped slots are read: five normal slots, then p and v. A value of 0 or
            // below means the slot is empty.
            int[] runeSlotArray = new int[] 
            {
                 DataManager.Instance.accountInfo.rune_slot1
                ,DataManager.Instance.accountInfo.rune_slot2
                ,DataManager.Instance.accountInfo.rune_slot3
                ,DataManager.Instance.accountInfo.rune_slot4
                ,DataManager.Instance.accountInfo.rune_slot5
                ,DataManager.Instance.accountInfo.rune_p_slot
                ,DataManager.Instance.accountInfo.rune_v_slot
            };

            string[] arrAbilityName = new string[] 
            { 
                "PhysicalDamage", // 물리공격력
		        "MagicalDamage", // 마법공격력
		        "HP", // HP
		        "PhysicalArmor", // 물리저항력
		        "MagicalArmor", // 마법저항력
		        "HPRegeneration", // HP회복
		        "CriticalAttackPer", // 치명타확률%
		        "AttackPenetrationPer", // 공격력관통%

                // MP 5종
		        "CriticalDamagePer", // MP치명타증폭%
                "AttackDamagePer", // MP대미지증가%
                "DamageReductionPer", // MP대미지감소%
                "CriticalImmunePer", // MP치명타면역%
            };

            // Keys use the lower-camel form of each ability name, for example "PhysicalDamage"
            // becomes "physicalDamage". GetItemAbility adds into these keys.
            JObject arrRuneAbilityValue = new JObject();

            // 능력치이름과 능력치값을 적산하기 위해 Zeroing
            for (int i = 0, len = arrAbilityName.Length; i < len; ++i)
            {
                string name = arrAbilityName[i];
                name = char.ToLower(name[0]) + name.Substring(1);
                // Every key starts at 0 so the P0 format below always has a value.
                arrRuneAbilityValue[name] = 0f;
            }

            // 보유룬 중 장착룬에서 능력치 수집을 위한 반복문.
            for (int i = 0, len = runeSlotArray.Length; i < len; ++i)
            {
                if (runeSlotArray[i] <= 0)
                    continue;

				// Equipped slot values are matched against rune sid, not item ID.
				var runeDetail = DataManager.Instance.runes.Find(x => { return x.sid == runeSlotArray[i]; });

                if (runeDetail != null)
                {
                    runeDetail.GetItemAbility(ref arrRuneAbilityValue);
                }
            }

            for (int i = 0, len = arrAbilityName.Length; i < len; ++i)
            {
                var name = arrAbilityName[i];

                // Title
                ZENMETORTextUtil.localize(__UI_Label_TitleArray[i], string.Format("Ability.{0}", name));

                // Value
                name = char.ToLower(name[0]) + name.Substring(1);
                // P0 multiplies by 100, so a sum of 0.15 shows as "+15 %" (the form depends on the
                // culture).
                __UI_Label_ValueArray[i].text = string.Format("+{0:P0}", arrRuneAbilityValue[name]);
            }

            Show();
        }

        // Event --------------------------------------------------
        private void OnEffectOpen(Rune_EffectOpen e)
        {
            _Show();
        }
    }
}
