/*
 * Drives the OAD scene. On Awake it copies the inspector-set colors, spawn point prefab, card
 * atlas and unowned-card alpha into static OADGlobals fields, which the map components read later.
 * On Start it registers itself as the current scene and loads the account's map data from the
 * server; which server calls run depends on whether the Tutorial30 flag is set. Each frame it
 * writes the server clock into a label. While an area is being edited, it turns the back action
 * into leaving area editing.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Coma
{
	namespace OutGame
	{
        namespace OAD
        {
		public class OAD : OutGameScene
		{
			/// <summary>
			/// Inspector-assigned assets and settings. Awake publishes every field except
			/// Label_ServerTime to OADGlobals.
			/// </summary>
			[Serializable]
			public struct UIElements
			{
				[Tooltip("서버 시간")]
				public UILabel Label_ServerTime;
                
                [Tooltip("유효한 텍스트 색상")]
				public Color Color_ValidText;

                [Tooltip("유효하지 않은 텍스트 색상")]
				public Color Color_InvalidText;

                [Tooltip("스폰 포인트 프리팹")]
                public GameObject GameObject_MapSpawnPointPrefab;

                [Tooltip("공방전 카드 Atlas 참조")]
                public UIAtlas UIAtlas_OADCard;

                [Tooltip("미보유 카드 alpha 값")]
                [Range(0, 1)]
                public float NotOwnCardAlpha;
            }

			[Tooltip("UI 요소들")]
			public UIElements uiElements;

            protected override void Awake()
            {
                base.Awake();

                // These statics are read by other map code, such as spawn point creation, card
                // sprites and count label colors, so they must be set before those components use
                // them.
                OADGlobals.validTextColor = uiElements.Color_ValidText;
                OADGlobals.invalidTextColor = uiElements.Color_InvalidText;
                OADGlobals.mapSpawnPointPrefab = uiElements.GameObject_MapSpawnPointPrefab;
                OADGlobals.UIAtlas_OADCard = uiElements.UIAtlas_OADCard;
                OADGlobals.notOwnCardAlpha = uiElements.NotOwnCardAlpha;
            }

			protected override void Start()
			{
                base.Start();

                EventManager.Send(new SetCurrentScene(this, "Lobby"), false);

                // If Tutorial30 is set, the saved account map is loaded and then its card
                // placement. If it is not set, the fixed map from getDefaultMapData is sent first,
                // then the account map is read, and only after that does the Tutorial30 step
                // start.
                if (Singleton<DataManager>.Instance.GetTutorialFlag(TutorialStep.Tutorial30))
                {
                    // 튜토 끝났으면, 그냥 계정 정보를 넘겨 받으면된다.;
                    Singleton<NetworkManager>.Instance.oad.Request_AccountOad(() =>
                    {
                        Singleton<NetworkManager>.Instance.oad.Request_AccountOadPlacement(null);
                    });
                }
                else
                {
                    // 튜토리얼 전이면, 튜토리얼용 맵 정보를 초기화한다. (튜토 끝날 때, 계정 정보가 버려집니다)
                    Singleton<NetworkManager>.Instance.oad.Request_AccountOadInitSetting(getDefaultMapData(), () =>
                    {
                        // Nested inside the init callback so the account read is sent only after
                        // the init request has completed.
                        Singleton<NetworkManager>.Instance.oad.Request_AccountOad(() =>
                        {
                            CheckAndStartTutorialFlag(TutorialStep.Tutorial30);
                        });
                    });
                }

                EventManager.Add<UIHistoryManagerBeforeGoBack>(OnUIHistoryManagerBeforeGoBack);
			}

            protected override void Update()
            {
                base.Update();

                // ServerUtcNow is converted to the device's local time zone, and the label is
                // rewritten every frame with hours and minutes, for example 21:05.
                DateTime dateNow = Singleton<NetworkManager>.Instance.ServerUtcNow.ToLocalTime();
                ZENMETORTextUtil.localize(uiElements.Label_ServerTime, "UI.ServerTime", dateNow.ToString("HH:mm"));
            }

            /// <summary>
            /// Builds the default map by parsing a fixed JSON literal with Newtonsoft and
            /// converting it to AccountOadMap, producing a new object on each call. Keys in the
            /// literal must match what AccountOadMap binds to, or those values keep their defaults.
            /// </summary>
            private AccountOadMap getDefaultMapData()
            {
                string STR = "{\"mapID\":100,\"areaList\":[{\"areaId\":0,\"positionInfoList\":[{\"positionIndex\":3,\"objectID\":101,\"objectType\":3},{\"positionIndex\":1,\"objectID\":4,\"objectType\":2},{\"positionIndex\":0,\"objectID\":12,\"objectType\":2},{\"positionIndex\":2,\"objectID\":16,\"objectType\":2}]},{\"areaId\":1,\"positionInfoList\":[{\"positionIndex\":0,\"objectID\":101,\"objectType\":3},{\"positionIndex\":2,\"objectID\":27,\"objectType\":2},{\"positionIndex\":3,\"objectID\":5,\"objectType\":2},{\"positionIndex\":1,\"objectID\":22,\"objectType\":2},{\"positionIndex\":4,\"objectID\":2,\"objectType\":2}]},{\"areaId\":2,\"positionInfoList\":[{\"positionIndex\":6,\"objectID\":101,\"objectType\":3},{\"positionIndex\":1,\"objectID\":6,\"objectType\":2},{\"positionIndex\":0,\"objectID\":10,\"objectType\":2},{\"positionIndex\":2,\"objectID\":14,\"objectType\":2},{\"positionIndex\":3,\"objectID\":20,\"objectType\":2},{\"positionIndex\":4,\"objectID\":28,\"objectType\":2},{\"positionIndex\":5,\"objectID\":29,\"objectType\":2},{\"positionIndex\":7,\"objectID\":30,\"objectType\":2}]}]}";
                JObject jObject = JObject.Parse(STR);
                return jObject.ToObject<AccountOadMap>();
            }

            /// <summary>
            /// Runs before the history manager's default back action. When editing is on, the first
            /// back press only ends area editing; the next press, with editing off, goes back as
            /// usual.
            /// </summary>
            private void OnUIHistoryManagerBeforeGoBack(UIHistoryManagerBeforeGoBack e)
            {
                // 존 편집 모드면 해제하고, 기본 뒤로 가기 동작 실행 안함
                if (Singleton<DataManager>.Instance.oad.mapManager.areaEditingMode)
                {
                    Singleton<DataManager>.Instance.oad.mapManager.endAreaEditing(false);
                    Singleton<DataManager>.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                }
            }
        }
        }
	}
}
