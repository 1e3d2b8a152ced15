using Coma.OutGame.UILogicEvent;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Rune
{
    /// <summary>
    /// 룬 강화 실패시 UI.
    /// </summary>
    public class RuneEnchantFail : PopupBase
    {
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
            // Event
            {
                // This only opens the popup. The event carries no data that is used.
                EventManager.Add<Rune_EnchantFailOpen>(OnEnchantFailOpen);
            }

            // Start()를 호출하기 위해 일단 active 합니다.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        // Event --------------------------------------------------

        private void OnEnchantFailOpen(Rune_EnchantFailOpen e)
        {
            Show();
        }
    }
}
