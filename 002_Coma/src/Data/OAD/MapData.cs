/*
 * Keeps an editable copy of one account map's object placements, along with per-area limits and
 * usage counts, for the area editor. setData copies the given map twice: one working copy that
 * setMapObject and removeMapObject change, and one snapshot that checkDataChanged compares
 * against. Each of the three areas gets its limits from OADUtil, and the limits are summed into
 * the whole-map totals. After every change, update recomputes the current counts from the working
 * copy. setData must run before the editing methods, because they read accountOadMap directly.
 */
using Coma.Utility;
using Coma.OutGame.UILogicEvent;
using CommonDataClass;

namespace Coma.Data.OAD
{
    public class MapData
    {
        /// <summary>
        /// One shape serves both a single area and the whole-map totals. The max and min fields
        /// hold table limits, and the three count fields hold usage recomputed from the placements.
        /// </summary>
        public class MapRestrictionValues
        {
            public int spawnPointCount; // 전체 스폰포인트 최대 개수
            public int maxMasterCount; // 관리자 최대 개수
            public int maxMonsterSpace; // 몬스터 최대 소모 공간
            public int maxTowerCount; // 타워 최대 개수
            public int minTowerCount; // 타워 최소 개수

            public int masterCount; // 현재 맵의 관리자 개수
            public int monsterSpace; // 현재 맵의 몬스터 소모 공간
            public int towerCount; // 현재 맵의 타워 개수
        }

        /// <summary>
        /// Working copy that placement edits change; callers only get converted copies of its
        /// areas, except getMapObject.
        /// </summary>
        private AccountOadMap accountOadMap;
        /// <summary>
        /// Snapshot taken in setData; the methods here only read it, so it stays as the state
        /// editing started from.
        /// </summary>
        private AccountOadMap accountOadMapForChangeCheck;

        /// <summary>
        /// Whole-map totals; getMapRestrictionValue hands out this same object, so holders see
        /// every later recompute.
        /// </summary>
        private MapRestrictionValues mapInfo;
        private System.Collections.Generic.List<MapRestrictionValues> areaInfoList;

        public MapData()
        {
            mapInfo = new MapRestrictionValues();

            areaInfoList = new System.Collections.Generic.List<MapRestrictionValues>();
            // Exactly three area slots, indexed 0 to 2, which is the range
            // getMapAreaRestrictionValue accepts.
            for (int i = 0; i < 3; i++)
            {
                areaInfoList.Add(new MapRestrictionValues());
            }
        }

        public void setData(int mapID, AccountOadMap map)
        {
            // With no saved placement, an empty map carrying only the mapID is used, so lookups
            // still work and every count comes out zero.
            if (map == null)
            {
                map = new AccountOadMap();
                map.mapID = mapID;
            }

            // Converting to a JObject and back with ToObject builds new objects, so the working
            // copy, the snapshot and the caller's map do not share instances.
            accountOadMap = JsonUtil.ToJObject(map).ToObject<AccountOadMap>();
            accountOadMapForChangeCheck = JsonUtil.ToJObject(map).ToObject<AccountOadMap>();

            for (int i = 0; i < 3; i++)
            {
                // Limits are looked up by map ID and area index and written through the out
                // parameters straight into that area's slot.
                OADUtil.getMapRestrictionValues(accountOadMap.mapID, i, 
                    out areaInfoList[i].spawnPointCount, out areaInfoList[i].maxMasterCount, 
                    out areaInfoList[i].maxMonsterSpace, out areaInfoList[i].maxTowerCount, out areaInfoList[i].minTowerCount);
            }

            // Limits are summed before usage is counted; the two steps touch separate fields.
            updateRestrictionValues();

            update();
        }

        /// <summary>
        /// Totals are zeroed before summing so repeated calls do not pile up; for example, area
        /// spawn point counts of 4, 3 and 5 give a map total of 12.
        /// </summary>
        void updateRestrictionValues()
        {
            mapInfo.spawnPointCount = 0;
            mapInfo.maxMasterCount = 0;
            mapInfo.maxMonsterSpace = 0;
            mapInfo.maxTowerCount = 0;
            mapInfo.minTowerCount = 0;

            for (int i = 0; i < 3; i++)
            {
                mapInfo.spawnPointCount += areaInfoList[i].spawnPointCount;
                mapInfo.maxMasterCount += areaInfoList[i].maxMasterCount;
                mapInfo.maxMonsterSpace += areaInfoList[i].maxMonsterSpace;
                mapInfo.maxTowerCount += areaInfoList[i].maxTowerCount;
                mapInfo.minTowerCount += areaInfoList[i].minTowerCount;
            }
        }

        /// <summary>
        /// Usage is recomputed from scratch for each area and then summed; setMapObject and
        /// removeMapObject call this after every change.
        /// </summary>
        void update()
        {
            mapInfo.masterCount = 0;
            mapInfo.monsterSpace = 0;
            mapInfo.towerCount = 0;

            for (int i = 0; i < 3; i++)
            {
                updateArea(i);
                mapInfo.masterCount += areaInfoList[i].masterCount;
                mapInfo.monsterSpace += areaInfoList[i].monsterSpace;
                mapInfo.towerCount += areaInfoList[i].towerCount;
            }
        }

        /// <summary>
        /// Master and Tower placements each count one, and a Monster adds its table space; two
        /// monsters of space 2 and 3 plus one tower give monsterSpace 5 and towerCount 1. Other
        /// object types are not counted.
        /// </summary>
        void updateArea(int areaIndex)
        {
            MapRestrictionValues data = areaInfoList[areaIndex];

            data.masterCount = 0;
            data.monsterSpace = 0;
            data.towerCount = 0;

            // An area with no saved entry, or with no position list, keeps all three counts at
            // zero.
            if (accountOadMap.areaList != null)
            {
                var find = accountOadMap.areaList.Find((x) => {
                    return x.areaId == areaIndex;
                }); 

                if (find != null && find.positionInfoList != null)
                {
                    find.positionInfoList.ForEach((x) => {
                        if (x.objectType == (int)OadMapObjectType.Master)
                            data.masterCount++;
                        else if (x.objectType == (int)OadMapObjectType.Monster)
                            data.monsterSpace += OADUtil.getMonsterSpace(x.objectID);
                        else if (x.objectType == (int)OadMapObjectType.Tower)
                            data.towerCount++;
                    });
                }
            }
        }

        public MapRestrictionValues getMapRestrictionValue()
        {
            return mapInfo;
        }

        /// <summary>
        /// Returns the live area slot, or null for any index outside 0 to 2, including the -1 used
        /// when no area is being edited.
        /// </summary>
        public MapRestrictionValues getMapAreaRestrictionValue(int areaIndex)
        {
            if (areaIndex < 0 || areaIndex >= 3)
                return null;

            return areaInfoList[areaIndex];
        }

        /// <summary>
        /// Returns a converted copy of the area, so the object sent to the server and stored by the
        /// caller is separate from the working copy. Returns null when the area has no entry.
        /// </summary>
        public AccountOadMapArea getAccountOADMapArea(int areaIndex)
        {
            AccountOadMapArea accountOadMapArea = null;
            if (accountOadMap != null && accountOadMap.areaList != null)
                accountOadMapArea = accountOadMap.areaList.Find((x) => { return x.areaId == areaIndex; });

            if(accountOadMapArea != null)
                return JsonUtil.ToJObject(accountOadMapArea).ToObject<AccountOadMapArea>();

            return null;
        }

        /// <summary>
        /// Creates the area entry and the position entry on demand, then overwrites type and ID.
        /// Placing on an occupied position replaces what was there instead of adding a second
        /// entry. Limits are not checked here.
        /// </summary>
        public void setMapObject(int areaIndex, int index, OadMapObjectType type, int id)
        {
            if (accountOadMap.areaList == null)
                accountOadMap.areaList = new System.Collections.Generic.List<AccountOadMapArea>();

            AccountOadMapArea mapArea = accountOadMap.areaList.Find((x) => { return x.areaId == areaIndex; });
            if (mapArea == null)
            {
                mapArea = new AccountOadMapArea();
                mapArea.areaId = areaIndex;
                accountOadMap.areaList.Add(mapArea);
            }

            if (mapArea.positionInfoList == null)
                mapArea.positionInfoList = new System.Collections.Generic.List<AccountOadMapArea.PositionInfo>();

            AccountOadMapArea.PositionInfo positionInfo = mapArea.positionInfoList.Find((x) => { return x.positionIndex == index; });
            if (positionInfo == null)
            {
                positionInfo = new AccountOadMapArea.PositionInfo();
                positionInfo.positionIndex = index;
                mapArea.positionInfoList.Add(positionInfo);
            }

            positionInfo.objectType = (int)type;
            positionInfo.objectID = id;

            update();
        }

        /// <summary>
        /// RemoveAll drops every entry with this position index; an emptied area entry stays in the
        /// list, and the counts are recomputed even when nothing was removed.
        /// </summary>
        public void removeMapObject(int areaIndex, int index)
        {
            if (accountOadMap.areaList != null)
            {
                AccountOadMapArea mapArea = accountOadMap.areaList.Find((x) => { return x.areaId == areaIndex; });

                if (mapArea != null && mapArea.positionInfoList != null)
                {
                    mapArea.positionInfoList.RemoveAll((x) => { return x.positionIndex == index; });
                }
            }

            update();
        }

        /// <summary>
        /// Returns the live PositionInfo from the working copy, not a copy; changing it directly
        /// skips the recount in update.
        /// </summary>
        public AccountOadMapArea.PositionInfo getMapObject(int areaIndex, int index)
        {
            if (accountOadMap != null && accountOadMap.areaList != null)
            {
                AccountOadMapArea mapArea = accountOadMap.areaList.Find((x) => { return x.areaId == areaIndex; });

                if (mapArea != null && mapArea.positionInfoList != null)
                {
                    return mapArea.positionInfoList.Find((x) => { return x.positionIndex == index; });
                }
            }

            return null;
        }

        public bool isValid(int areaIndex)
        {
            return true;
        }

        /// <summary>
        /// Returns true when the area's position counts differ from the snapshot, or when a current
        /// position is missing from the snapshot or has a different type or ID. For example, if the
        /// snapshot has tower 10 at position 2 and now position 2 holds tower 11, the counts match
        /// but the IDs differ, so the result is true.
        /// </summary>
        public bool checkDataChanged(int areaIndex)
        {
            if (accountOadMapForChangeCheck == null || accountOadMap == null)
                return false;

            AccountOadMapArea before = null;
            AccountOadMapArea now = null;
            if (accountOadMapForChangeCheck.areaList != null)
                before = accountOadMapForChangeCheck.areaList.Find((x) => { return x.areaId == areaIndex; });
            if (accountOadMap.areaList != null)
                now = accountOadMap.areaList.Find((x) => { return x.areaId == areaIndex; });

            // 지역 데이터를 하나도 만들지 않음
            if (before == null && now == null)
                return false;
            
            // 새로운 지역 데이터를 만듬
            if (before != null && before.positionInfoList != null && before.positionInfoList.Count > 0)
            {
                // This block only compares list sizes; the contents are compared in the next
                // block, which runs whenever the current list is non-empty.
                if (now == null || now.positionInfoList == null || now.positionInfoList.Count != before.positionInfoList.Count)
                    return true;
            }

            // 새로운 지역 데이터를 만듬
            if (now != null && now.positionInfoList != null && now.positionInfoList.Count > 0)
            {
                if(before == null || before.positionInfoList == null || before.positionInfoList.Count != now.positionInfoList.Count)
                    return true;
                // Positions are matched by positionIndex rather than by list order, so a reordered
                // list with the same contents is not reported as a change.
                for (int i = 0, cnt = now.positionInfoList.Count; i < cnt; i++)
                {
                    var positionInfoNew = now.positionInfoList[i];
                    var targetPositionInfo = before.positionInfoList.Find((x) => { return x.positionIndex == positionInfoNew.positionIndex; });
                    if (targetPositionInfo == null)
                        return true;

                    if (targetPositionInfo.objectType != positionInfoNew.objectType)
                        return true;

                    if (targetPositionInfo.objectID != positionInfoNew.objectID)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans every area of the working copy and returns on the first Master placement with this
        /// ID. The next two methods do the same for Monster and Tower.
        /// </summary>
        public bool isUsedMaster(int masterID)
        {
            if (accountOadMap != null && accountOadMap.areaList != null && accountOadMap.areaList.Count > 0)
            {
                for (int i = 0, cnt = accountOadMap.areaList.Count; i < cnt; i++)
                {
                    var positionInfoList = accountOadMap.areaList[i].positionInfoList;
                    if (positionInfoList != null)
                    {
                        for (int n = 0, ncnt = positionInfoList.Count; n < ncnt; n++)
                        {
                            if (positionInfoList[n].objectType == (int)OadMapObjectType.Master &&
                                positionInfoList[n].objectID == masterID)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        public bool isUsedMonster(int monsterID)
        {
            if (accountOadMap != null && accountOadMap.areaList != null && accountOadMap.areaList.Count > 0)
            {
                for (int i = 0, cnt = accountOadMap.areaList.Count; i < cnt; i++)
                {
                    var positionInfoList = accountOadMap.areaList[i].positionInfoList;
                    if (positionInfoList != null)
                    {
                        for (int n = 0, ncnt = positionInfoList.Count; n < ncnt; n++)
                        {
                            if (positionInfoList[n].objectType == (int)OadMapObjectType.Monster &&
                                positionInfoList[n].objectID == monsterID)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        public bool isUsedTower(int towerID)
        {
            if (accountOadMap != null && accountOadMap.areaList != null && accountOadMap.areaList.Count > 0)
            {
                for (int i = 0, cnt = accountOadMap.areaList.Count; i < cnt; i++)
                {
                    var positionInfoList = accountOadMap.areaList[i].positionInfoList;
                    if (positionInfoList != null)
                    {
                        for (int n = 0, ncnt = positionInfoList.Count; n < ncnt; n++)
                        {
                            if (positionInfoList[n].objectType == (int)OadMapObjectType.Tower &&
                                positionInfoList[n].objectID == towerID)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
