/*
 * Shows the first matched opponent and the cards they have placed, then starts an OAD battle
 * against them, either when the player presses the battle button or when a 30-second countdown
 * runs out. An OAD_OpenMatchingResult event resets the countdown, refreshes the screen and shows
 * the popup. updateScreen reads matching target 0 from the matching manager and the opponent's map
 * from opponentInfo. getPlacedCardList and createListData turn the map into deduplicated ListData
 * rows, which setDataProvider sorts and hands to the scroll view through onInitializeItem. Closing
 * the popup unlocks the matching target, and the refresh button closes the popup and asks for a
 * new match.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Friend;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// <see cref="OADConst.PopUpMatchingResultPrefabName"/>
    /// </summary>
    public class PopUpMatchingResult : PopupBase
    {

        // ------------------------------------------------------------
        #region Inspector

        #region Struct

        [Serializable]
        public struct TargetUserInfo
        {
            [Tooltip("텍스트 : 레벨")]
            public UILabel UILabel_Level;

            [Tooltip("텍스트 : 이름")]
            public UILabel UILabel_UserName;

            [Tooltip("텍스트 : 점수 값")]
            public UILabel UILabel_ScoreValue;

            [Tooltip("텍스트 : 맵 이름")]
            public UILabel UILabel_MapName;

            [Tooltip("맵 이미지")]
            public UITexture UITexture_MapImage;
        }

        /// <summary>
        /// Inspector-assigned references for every widget the popup fills in; all code below reads
        /// them through uiElements without null checks.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;

            [Tooltip("버튼 : 닫기")]
            public UIButton UIButton_Close;

            [Tooltip("버튼 : 다시 매칭")]
            public UIButton UIButton_Refresh;

            [Tooltip("텍스트 : 다시 매칭 제목")]
            public UILabel UILabel_RefreshTitle;

            [Tooltip("텍스트 : 다시 매칭 비용")]
            public UILabel UILabel_RefreshPrice;

            [Tooltip("다시 매칭 비용")]
            public UISprite UISprite_RefreshIcon;

            [Tooltip("텍스트 : 전투 시작 남은 시간 안내")]
            public UILabel UILabel_AutoStart;

            [Tooltip("텍스트 : 전투 시작 남은 시간")]
            public UILabel UILabel_AutoStartRemainingTime;

            [Tooltip("버튼 : 전투 하기")]
            public UIButton UIButton_Battle;

            [Tooltip("전투 상대 정보")]
            public TargetUserInfo targetUserInfo;

            [Tooltip("텍스트 : 상대가 배치한 카드 목록")]
            public UILabel UILabel_CardList;

            [Tooltip("상대가 배치한 카드 목록")]
            public SBBUIScrollView ScrollView_CardList;
        }

        #endregion

        #region Variable

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Variable

        private float remainingSec;

        /// <summary>
        /// <see cref="PopUpMatchingResult.ListData"/>
        /// </summary>
        private List<PopUpMatchingResult.ListData> dataProvider;

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Implement Unity

        #region Initialize

        public override void Initialize(bool isAdditiveUI = false)
        {
            // Each open restarts the countdown at 30 seconds and rebuilds the screen from current
            // matching data before showing, so a reopened popup never shows the previous opponent.
            EventManager.Add<OAD_OpenMatchingResult>(e =>
            {
                this.remainingSec = 30f;
                this.updateScreen();
                this.Show();
            });

            // Activating once makes Unity run Awake now, and deactivating again keeps the popup
            // hidden; Start is deferred until the popup is active for a frame.
            base.gameObject.SetActive(true);
            base.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            // The static labels are localized once here; only the opponent-specific content
            // changes per open.
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Title, "UI.OAD.MatchingResult.Title");
            ZENMETORTextUtil.localize(this.uiElements.UILabel_CardList, "UI.OAD.MatchingResult.CardList");
            ZENMETORTextUtil.localize(this.uiElements.UILabel_AutoStart, "UI.OAD.MatchingResult.AutoStartInfo");

            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Close, "UI.Common.Close");
            EventDelegate.Set(this.uiElements.UIButton_Close.onClick, () =>
            {
                this.Close();
            });

            ZENMETORTextUtil.localize(this.uiElements.UILabel_RefreshTitle, "UI.OAD.MatchingResult.MatchingAgain");

            // The refresh price label, its colour and its icon all come from the single resource
            // type and amount returned by OADGlobals.getMatchingCost, so the three always agree.
            GameResourceType matchingCostGameResourceType;
            int matchingCostCount;
            OADGlobals.getMatchingCost(out matchingCostGameResourceType, out matchingCostCount);
            this.uiElements.UILabel_RefreshPrice.text = ZENMETORTextUtil.currencyFormat(matchingCostCount);
            this.uiElements.UILabel_RefreshPrice.color = UISetting.GetResourceColor(matchingCostGameResourceType);
            this.uiElements.UISprite_RefreshIcon.spriteName = UISetting.GetResourceIcon(matchingCostGameResourceType);
            // Re-matching closes this popup first and then sends OAD_StartMatching(true); the
            // matching flow takes over from there.
            EventDelegate.Set(this.uiElements.UIButton_Refresh.onClick, () =>
            {
                this.Close();
                EventManager.Send(new OAD_StartMatching(true));
            });

            ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Battle, "UI.OAD.MatchingResult.StartBattle");
            EventDelegate.Set(this.uiElements.UIButton_Battle.onClick, () =>
            {
                this.startBattle();
            });

            // The item callback is wired here, and updateScreen runs again after it so the list is
            // rebuilt even if the open event already filled it before Start.
            this.uiElements.ScrollView_CardList.onInitializeItem = this.onInitializeItem;

            this.updateScreen();
        }

        /// <summary>
        /// Releases the matching manager's lock on the current target whenever the popup closes,
        /// whichever button closed it.
        /// </summary>
        protected override void afterClose()
        {
            Singleton<DataManager>.Instance.oad.matchingManager.unlockMatchingTargetUser();
        }

        /// <summary>
        /// Counts down in real time. The label shows the ceiling of the remaining seconds, so 29.3
        /// s shows "30" and 0.2 s shows "1".
        /// </summary>
        private void Update()
        {
            if (this.remainingSec > 0f)
            {
                this.remainingSec -= RealTime.deltaTime;
                this.uiElements.UILabel_AutoStartRemainingTime.text
                    = Math.Ceiling(this.remainingSec).ToString();
                // Runs only on the frame that crosses zero. After that remainingSec is no longer
                // positive, so the countdown stops even if startBattle returned without starting a
                // battle.
                if (this.remainingSec <= 0f)
                {
                    // 0초가 되었으면 전투를 시작.
                    this.startBattle();
                }
            }
        }

        #endregion

        // ------------------------------------------------------------
        #region Update Screen

        private void reset()
        {
            // Placeholder state used when there is no matching target: every field shows "-", the
            // map image is cleared and the card list is emptied.
            ZENMETORTextUtil.setText(this.uiElements.targetUserInfo.UILabel_Level, "-");
            this.uiElements.targetUserInfo.UILabel_UserName.text = "-";
            ZENMETORTextUtil.localize(this.uiElements.targetUserInfo.UILabel_ScoreValue, "-");
            ZENMETORTextUtil.setText(this.uiElements.targetUserInfo.UILabel_MapName, "-");
            this.uiElements.targetUserInfo.UITexture_MapImage.mainTexture = null;

            this.uiElements.UILabel_AutoStartRemainingTime.text = "-";

            this.setDataProvider(null);
        }

        private void updateScreen()
        {
            // Only the first matching target (index 0) is displayed; with no targets, or a null
            // entry, the screen falls back to reset.
            if (Singleton<DataManager>.Instance.oad.matchingManager.matchingTargetCount == 0)
            {
                this.reset();
                return;
            }

            RequestMatchingInfo matchingInfo = Singleton<DataManager>.Instance.oad.matchingManager.getMatchingTargetInfo(0);
            if (matchingInfo == null)
            {
                this.reset();
                return;
            }

            // Level and name come from the friend cache's simple account for the target's owner
            // uid, not from matchingInfo itself.
            DC_SIMPLE_ACCOUNT user = FriendGlobals.getSimpleAccount(matchingInfo.dc_simple_account.owner_uid);

            ZENMETORTextUtil.localize(this.uiElements.targetUserInfo.UILabel_Level,
                "Glossary.Common.Level",
                SBBUIUtil.getLevelFromSimpleAccount(user));
            this.uiElements.targetUserInfo.UILabel_UserName.text = user.name;
            // The score shown is the opponent's elo, formatted as currency.
            ZENMETORTextUtil.localize(this.uiElements.targetUserInfo.UILabel_ScoreValue,
                "UI.OAD.Common.Score",
                ZENMETORTextUtil.currencyFormat(matchingInfo.accountOadBattleInfo.elo));
            // An unknown map ID leaves the map name as "-" and clears the image instead of
            // failing.
            OadMapTable map = OadMapTable.Get(matchingInfo.currentMapID);
            if (map == null)
            {
                ZENMETORTextUtil.setText(this.uiElements.targetUserInfo.UILabel_MapName, "-");
                this.uiElements.targetUserInfo.UITexture_MapImage.mainTexture = null;
            }
            else
            {
                ZENMETORTextUtil.localize(this.uiElements.targetUserInfo.UILabel_MapName, map.name);
                this.uiElements.targetUserInfo.UITexture_MapImage.mainTexture = ResourceManager.LoadPNG(map.mapImage);
            }

            // A null result from getPlacedCardList is treated by setDataProvider as an empty list.
            this.setDataProvider(this.getPlacedCardList());
        }

        private List<PopUpMatchingResult.ListData> getPlacedCardList()
        {
            // Returns null, not an empty list, when opponent data is missing, the map is missing
            // or the map has no areas.
            if (!Singleton<DataManager>.Instance.oad.opponentInfo.hasData)
            {
                return null;
            }

            AccountOadMap map = Singleton<DataManager>.Instance.oad.opponentInfo.getMap();
            if (map == null)
            {
                return null;
            }
            if (map.areaList == null || map.areaList.Count == 0)
            {
                return null;
            }

            List<PopUpMatchingResult.ListData> ret = new List<PopUpMatchingResult.ListData>();
            // Flattens the positions of all areas into one list keyed by the (objectType,
            // objectID) pair. For example, Monster 101 placed in two areas yields one row. The
            // Exists check is linear, so the cost grows with the square of the distinct objects.
            map.areaList.ForEach(x =>
            {
                if (x.positionInfoList == null || x.positionInfoList.Count == 0)
                {
                    return;
                }
                x.positionInfoList.ForEach(y =>
                {
                    bool isExist = ret.Exists(z =>
                    {
                        return z.objectType == y.objectType && z.objectID == y.objectID;
                    });
                    if (!isExist)
                    {
                        // createListData returns null for object types it doesn't handle or when
                        // the table or opponent data lacks the object; such entries are skipped.
                        PopUpMatchingResult.ListData data = this.createListData(y.objectType, y.objectID);
                        if (data != null)
                        {
                            ret.Add(data);
                        }
                    }
                });
            });

            return ret;
        }

        /// <summary>
        /// Builds one display row from the static tables plus the opponent's own data. Masters fill
        /// spriteName and stars, while Monster and Tower fill oadCardSpriteName and grade; level is
        /// filled for all three.
        /// </summary>
        private PopUpMatchingResult.ListData createListData(int objectType, int objectID)
        {
            PopUpMatchingResult.ListData ret = null;

            // Any object type other than Master, Monster or Tower reaches no case and returns
            // null.
            switch((OadMapObjectType)objectType)
            {
                case OadMapObjectType.Master:
                    {
                        Master master = Master.Get(objectID);
                        DC_CHAR dcChar = Singleton<DataManager>.Instance.oad.opponentInfo.findMaster(objectID);
                        // A master is listed only when both the Master table row and the
                        // opponent's character exist.
                        if (master == null || dcChar == null)
                        {
                            break;
                        }

                        ret = new PopUpMatchingResult.ListData();
                        ret.objectType = objectType;
                        ret.objectID = objectID;
                        // Only the file name of the icon path is used as the sprite name, so
                        // "a/b/icon" becomes "icon".
                        ret.spriteName = Path.GetFileName(master.icon);
                        ret.level = dcChar.lv;
                        ret.starCurrent = dcChar.star_grade;
                        // Masters always use a 5-star scale; grade stays 0, and oadCardSpriteName
                        // stays null so the list item uses spriteName.
                        ret.starMax = 5;
                    }
                    break;
                case OadMapObjectType.Monster:
                // Monsters and towers share one path because both are OAD cards in OadCardTable.
                case OadMapObjectType.Tower:
                    {
                        OadCardTable oadCard = OadCardTable.Get(objectID);
                        AccountOadCard myOadCard = Singleton<DataManager>.Instance.oad.opponentInfo.findCard(objectID);
                        // Both the card table row and the opponent's owned card must exist,
                        // because level comes from the opponent's card and grade from the table.
                        if (oadCard == null || myOadCard == null)
                        {
                            break;
                        }

                        ret = new PopUpMatchingResult.ListData();
                        ret.objectType = objectType;
                        ret.objectID = objectID;
                        ret.oadCardSpriteName = oadCard.cardImage;
                        ret.level = myOadCard.level;
                        ret.grade = oadCard.starGrade;
                    }
                    break;
            }

            return ret;
        }

        #endregion

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Scroll View

        private void setDataProvider(List<PopUpMatchingResult.ListData> list)
        {
            // ScrollView 초기화.

            if (list == null || list.Count == 0)
            {
                // An empty or null list clears dataProvider and sets the scroll count to 0, so
                // onInitializeItem is never asked for a row.
                this.dataProvider = null;
                this.uiElements.ScrollView_CardList.SetDataCount(0);
            }
            else
            {
                this.dataProvider = list;

                // Sorts the given list in place, first by objectType and then by objectID. For
                // example, (2,7),(1,9),(1,3) becomes (1,3),(1,9),(2,7).
                this.dataProvider.Sort((x, y) =>
                {
                    int ret = x.objectType.CompareTo(y.objectType);
                    if (ret != 0)
                    {
                        return ret;
                    }
                    return x.objectID.CompareTo(y.objectID);
                });

                this.uiElements.ScrollView_CardList.SetDataCount(this.dataProvider.Count);
            }
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Command

        private void startBattle()
        {
            // Repeats the same lookups as updateScreen, target 0 and then its map. Any missing
            // piece returns silently, so neither the button nor the timer starts a battle.
            if (Singleton<DataManager>.Instance.oad.matchingManager.matchingTargetCount == 0)
            {
                return;
            }

            RequestMatchingInfo matchingInfo = Singleton<DataManager>.Instance.oad.matchingManager.getMatchingTargetInfo(0);
            if (matchingInfo == null)
            {
                return;
            }

            OadMapTable map = OadMapTable.Get(matchingInfo.currentMapID);
            if (map == null)
            {
                return;
            }
            // Finds the stage whose modeType is 12 and whose ID equals the map's mapIndex; no
            // matching stage aborts.
            StageTable stage = StageTable.Find(x =>
            {
                return x.modeType == 12 && x.ID == map.mapIndex;
            });
            if (stage == null)
            {
                return;
            }

            // The OAD game manager must accept the battle start before the game scene is set up; a
            // false result aborts with nothing changed here.
            if (!Singleton<DataManager>.Instance.oad.gameManager.startBattle(false))
            {
                return;
            }

            string currentBattleKey = Singleton<DataManager>.Instance.oad.myInfo.getCurrentBattleKey();
            long targetUid = matchingInfo.dc_simple_account.owner_uid;
            // The battle counts as a ghost battle when no opponent map data was loaded.
            bool isGhost = !Singleton<DataManager>.Instance.oad.opponentInfo.hasData;

            // 스테이지 시작
            Singleton<GameManager>.Instance.Clear();
            // The stage ID and slot list are set on the cleared GameManager before StartGame,
            // which consumes them.
            Singleton<GameManager>.Instance.stage_id = stage.ID;
            Singleton<GameManager>.Instance.SetDefaultData(new List<int>(Singleton<DataManager>.Instance.GetSlots()));
            // The extra arguments are the base64-encoded current battle key, the target uid, and 1
            // or 0 for the ghost flag. The callback ends the OAD battle through endBattle(false).
            Singleton<GameManager>.Instance.StartGame(GameModeType.OAD, GameModeSubType.NORMAL, false,
                null,
                () => {
                    Singleton<DataManager>.Instance.oad.gameManager.endBattle(false);
                },
                new object[] { Crypto.base64Encode(currentBattleKey), targetUid, isGhost ? 1 : 0 });
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Receive Events

        private void onInitializeItem(GameObject go, int index)
        {
            // Index -1 asks for the item to be cleared rather than bound to a row.
            if (index == -1)
            {
                go.GetComponent<PopUpMatchingResultListItem>().setData(null);
                return;
            }
            go.GetComponent<PopUpMatchingResultListItem>().setData(
                this.dataProvider[index]);
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region DataStructure

        public class ListData
        {
            // 기본적으로 아래 둘 중 하나이지만, OAD_CARD는 다른 필드를 갖기 때문에 Class로 구현함.
            public int objectType;
            /// <summary>
            /// objectType and objectID identify the row and drive both deduplication and sort
            /// order.
            /// </summary>
            public int objectID;

            /// <summary>
            /// Set only for Monster and Tower rows; when present, the list item shows it instead of
            /// spriteName.
            /// </summary>
            public string oadCardSpriteName;

            /// <summary>
            /// spriteName, starCurrent and starMax are set only for Master rows; grade only for
            /// card rows; level for both.
            /// </summary>
            public string spriteName;
            public int level;
            public int grade;
            public int starCurrent;
            public int starMax;
        }

        #endregion
        // ------------------------------------------------------------
    }
}
