using UnityEngine;
using Coma.Data;

namespace Coma.OutGame
{
    /// <summary>
    /// Holds the child UI that is initialized and torn down together with this object.
    /// </summary>
    public class AdditiveUIActualRoot : MonoBehaviour
    {
        [SerializeField, Tooltip("UI 요소들")]
        public UIElements uiElements;

        /// <summary> UI 요소들 </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("Initialize(), Finalize()를 호출할 자식 UI 목록")]
            public ZENMETORContainerBase[] Array_childUIList;
        }

        /// <summary>
        ///     Awake()가 호출되어도, 초기화 주체(AdditiveUIRoot)에서 아래 함수가 호출 될 때까지 초기화를 실행하지 않는다.
        ///     isAdditiveUI == true : 생성됨. 
        ///     isAdditiveUI == false: Scene 의 일부로 생성됨. StartScene~InitializeScene 사이에서 생성됨.
        /// </summary>
        /// <param name="isAdditiveUI">true : 생성됨. false: Scene 의 일부로 생성됨.</param>
        public void initialize(bool isAdditiveUI = false)
        {
            if(uiElements.Array_childUIList!=null)
                for (int i = 0, size = uiElements.Array_childUIList.Length; i < size; i++)
                    uiElements.Array_childUIList[i].Initialize(isAdditiveUI);
        }

        /// <summary>
        /// Each child is deinitialized when this root is destroyed, pairing with initialize.
        /// </summary>
        void OnDestroy()
        {
            if (uiElements.Array_childUIList != null)
                for (int i = 0, size = uiElements.Array_childUIList.Length; i < size; i++)
                    uiElements.Array_childUIList[i].Deinitialize();
        }
    }
}
