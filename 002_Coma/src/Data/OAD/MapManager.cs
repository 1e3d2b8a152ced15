/*
 * Holds the map placement data received from the server and runs an area editing session over one
 * MapData. setAccountOADPlacement parses the placement and its map list, closes any open edit
 * without saving, and reloads the current map. An edit flows from startAreaEditing through
 * startCardPlacement and spawnPointClicked, which change the working MapData. endAreaEditing(true)
 * sends the changed area to the server (or skips the request in the tutorial), writes it into
 * mapList, and then reloads currentMapData from mapList. Each state change is announced to the UI
 * through EventManager.
 */
using Coma.Utility;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using CommonDataClass;

namespace Coma.Data.OAD
{
    public class MapManager
    {
        /// <summary>
        /// Created once and reloaded through setData, so the same MapData instance is used for
        /// every map.
        /// </summary>
        MapData currentMapData;

        DC_ACCOUNT_OAD_PLACEMENT accountOADPlacement;
        /// <summary>
        /// Parsed from the placement's map string; saveEditedMapArea also updates it locally after
        /// a save.
        /// </summary>
        System.Collections.Generic.List<AccountOadMap> mapList;

        /// <summary>
        /// While not editing, editMapID and editAreaIndex hold -1.
        /// </summary>
        public bool areaEditingMode
        {
            get;
            private set;
        }
        public int editMapID
        {
            get;
            private set;
        }
        public int editAreaIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Can only become true while area editing is on, because startCardPlacement checks
        /// areaEditingMode.
        /// </summary>
        public bool cardPlacementMode
        {
            get;
            private set;
        }
        public OadMapObjectType selectedCardType
        {
            get;
            private set;
        }
        public int selectedCardID
        {
            get;
            private set;
        }

        public MapManager()
        {
            resetAreaEditValues();
            resetCardPlacementValues();

            currentMapData = new MapData();
        }

        void resetAreaEditValues()
        {
            areaEditingMode = false;
            editMapID = -1;
            editAreaIndex = -1;
        }

        void resetCardPlacementValues()
        {
            cardPlacementMode = false;
            selectedCardType = OadMapObjectType.Master;
            selectedCardID = 0;
        }

        public void setAccountOADPlacement(Newtonsoft.Json.Linq.JToken dc_account_oad_placement)
        {
            if (dc_account_oad_placement == null)
                return;
            
            accountOADPlacement = dc_account_oad_placement.ToObject<DC_ACCOUNT_OAD_PLACEMENT>();
            // The map field holds a JSON array as a string, so it is parsed separately from the
            // placement object.
            mapList = Newtonsoft.Json.Linq.JArray.Parse(accountOADPlacement.map).ToObject<System.Collections.Generic.List<AccountOadMap>>();

            // 새로운 데이터를 전달받았으므로 영역편집 화면을 닫아준다
            
            endAreaEditing(false);
            
            // Runs after endAreaEditing has reset editMapID, so the reload uses the map ID from
            // the new placement data.
            updateCurrentMap(getCurrentMapID());

            // 지역이 변경됨을 UI에 알림
            EventManager.Send(new OAD_CurrentMapChanged());
        }

        /// <summary>
        /// findMap may return null; setData then starts from an empty map with this ID.
        /// </summary>
        void updateCurrentMap(int mapID)
        {
            currentMapData.setData(mapID, findMap(mapID));
            // 영역편집의 각 지역의 data를 갱신하라고 UI에 알림
            EventManager.Send(new OAD_MapDataChanged());
        }

        AccountOadMap findMap(int mapID)
        {
            if (mapList == null || mapList.Count == 0)
                return null;

            return mapList.Find((x) => { return x.mapID == mapID; });
        }

        /// <summary>
        /// Falls back to the first OadMapTable row with mapType 0 when there is no placement or its
        /// map ID is 0. Returns 0 if no such row exists.
        /// </summary>
        public int getCurrentMapID()
        {
            int mapID = 0;
            if (accountOADPlacement != null)
                mapID = accountOADPlacement.currentMapId;
            if (mapID == 0)
            {
                // 현재 맵이 없다면 디폴트 맵을 선택하도록 함
                var target = OadMapTable.Find((x) => { return x.mapType == 0; });
                if (target != null)
                    mapID = target.ID;
            }
            return mapID;
        }

        /// <summary>
        /// Ignored while already editing. The map is reloaded from mapList at the start, so
        /// leftover unsaved changes in currentMapData are dropped.
        /// </summary>
        public void startAreaEditing(int areaIndex)
        {
            if (areaEditingMode)
                return;

            areaEditingMode = true;

            editMapID = getCurrentMapID();
            editAreaIndex = areaIndex;

            // 편집 시작시점 맵정보 반영
            updateCurrentMap(editMapID);

            // 영역편집 화면이 열리는 효과를 발생시키라고 UI에 알림
            EventManager.Send(new OAD_MapAreaEditingStart());
        }

        // 영역편집 화면을 닫음
        public void endAreaEditing(bool save)
        {
            if (!areaEditingMode)
                return;
            
            // When saving, an unchanged area closes at once; a changed area is saved before
            // closing.
            if (save)
            {
                if (!currentMapData.isValid(editAreaIndex))
                    return;

                if (!currentMapData.checkDataChanged(editAreaIndex))
                {
                    _endAreaEditing();
                }
                else
                {
                    var accoundOadMapArea = currentMapData.getAccountOADMapArea(editAreaIndex);

                    if (accoundOadMapArea == null) // 지역 변경없음 
                    {
                        _endAreaEditing();
                    }
                    else
                    {
                        // In the tutorial no request is sent, and the area is stored in mapList
                        // only.
                        if (OADUtil.isInTutorial())
                        {
                            saveEditedMapArea(accoundOadMapArea);
                            _endAreaEditing();
                        }
                        else
                        {
                            // Saving and closing run only inside the callback passed with the
                            // request, so editing stays open until that callback runs.
                            NetworkManager.Instance.oad.Request_AccountOadSetAreaPlacement(editMapID, accoundOadMapArea, () =>
                            {
                                saveEditedMapArea(accoundOadMapArea);
                                _endAreaEditing();
                            });
                        }
                    }
                }
            }
            else
            {
                _endAreaEditing();
            }
        }

        /// <summary>
        /// Order matters: endCardPlacement needs areaEditingMode still true, and the reload needs
        /// editMapID. Resetting the edit values first would skip both.
        /// </summary>
        void _endAreaEditing()
        {
            endCardPlacement();

            // 편집이 끝났으므로 맵정보를 서버와 동기화시킴
            updateCurrentMap(editMapID);
            
            resetAreaEditValues();

            // 영역편집 화면을 닫으라고 UI에 알림
            EventManager.Send(new OAD_MapAreaEditingEnd());
        }

        // 영역에 대한 정보를 맵 리스트에 반영함 
        void saveEditedMapArea(AccountOadMapArea accoundOadMapArea)
        {
            // Needs editing still active so that editMapID and editAreaIndex are valid; this is
            // why callers close editing only afterwards.
            if (!areaEditingMode)
                return;

            var mapInfo = findMap(editMapID);
            if (mapInfo == null)
            {
                mapInfo = new AccountOadMap();
                mapInfo.mapID = editMapID;

                if (mapList == null)
                    mapList = new System.Collections.Generic.List<AccountOadMap>();

                mapList.Add(mapInfo);
            }

            if (mapInfo.areaList == null)
                mapInfo.areaList = new System.Collections.Generic.List<AccountOadMapArea>();

            // Replaces the area entry with the same areaId, or appends one; the stored object is
            // the copy from getAccountOADMapArea.
            int index = mapInfo.areaList.FindIndex((x) => { return x.areaId == editAreaIndex; });
            if (index == -1)
                mapInfo.areaList.Add(accoundOadMapArea);
            else
                mapInfo.areaList[index] = accoundOadMapArea;
        }
        
        // 파라미터는 어떤 카드를 놓을 것인지의 정보를 지정
        public void startCardPlacement(OadMapObjectType selectedCardType, int selectedCardID)
        {
            // Ignored outside area editing; calling it again replaces the current selection.
            if (!areaEditingMode)
                return;
            
            cardPlacementMode = true;

            this.selectedCardType = selectedCardType;
            this.selectedCardID = selectedCardID;

            // 카드배치 시작됨을 UI에 알림
            EventManager.Send(new OAD_CardPlacementStart());
        }

        /// <summary>
        /// Does nothing, and sends no event, unless both area editing and card placement are
        /// active.
        /// </summary>
        void endCardPlacement()
        {
            if (!areaEditingMode)
                return;
            if (!cardPlacementMode)
                return;

            resetCardPlacementValues();

            // 카드배치 끝남을 UI에 알림
            EventManager.Send(new OAD_CardPlacementEnd());
        }

        void setObjectOnSpawnPoint(int spawnPointIndex)
        {
            // A card ID of 0, the reset value, places nothing, but placement still ends and the
            // change event is still sent.
            if (selectedCardID > 0)
            {
                // 지역맵 데이터에 현재 맵에 반영
                currentMapData.setMapObject(editAreaIndex, spawnPointIndex, selectedCardType, selectedCardID);
            }

            endCardPlacement();
            
            cardPlacementDataChanged();
        }

        void removeObjectOnSpawnPoint(int spawnPointIndex)
        {
            // 해당하는 스폰포인트를 지역맵 데이터에 반영
            currentMapData.removeMapObject(editAreaIndex, spawnPointIndex);

            cardPlacementDataChanged();
        }

        public void spawnPointClicked(int spawnPointIndex)
        {
            // 카드배치 선택중에 스폰포인트를 클릭했다면 해당 스폰포인트에 카드를 배치함
            // 카드배치 선택중이 아니라면 해당 스폰포인트를 제거
            if (cardPlacementMode)
                setObjectOnSpawnPoint(spawnPointIndex);
            else
                removeObjectOnSpawnPoint(spawnPointIndex);
        }

        void cardPlacementDataChanged()
        {
            // 카드벡 배치가 변경되었음을 UI에 알림
            EventManager.Send(new OAD_CardPlacementChanged());
        }

        public AccountOadMapArea.PositionInfo getPositionInfo(int mapAreaIndex, int spawnPointIndex)
        {
            return currentMapData.getMapObject(mapAreaIndex, spawnPointIndex);
        }

        public bool isUsedMaster(int masterID)
        {
            return currentMapData.isUsedMaster(masterID);
        }
        public bool isUsedMonster(int monsterID)
        {
            return currentMapData.isUsedMonster(monsterID);
        }
        public bool isUsedTower(int towerID)
        {
            return currentMapData.isUsedTower(towerID);
        }

        public MapData.MapRestrictionValues getMapRestrictionValue()
        {
            return currentMapData.getMapRestrictionValue();
        }

        /// <summary>
        /// Uses the edited area; while not editing, the index is -1, so this returns null.
        /// </summary>
        public MapData.MapRestrictionValues getMapAreaRestrictionValue()
        {
            return currentMapData.getMapAreaRestrictionValue(editAreaIndex);
        }

        /// <summary>
        /// Returns a converted copy, or a new empty map with the current ID when none has been
        /// saved.
        /// </summary>
        public AccountOadMap cloneCurrentMap()
        {
            int mapID = getCurrentMapID();

            AccountOadMap mapInfo = findMap(mapID);
            if (mapInfo == null)
            {
                mapInfo = new AccountOadMap();
                mapInfo.mapID = mapID;
            }

            return JsonUtil.ToJObject(mapInfo).ToObject<AccountOadMap>();
        }
    }
}
