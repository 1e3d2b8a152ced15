/*
 * Static store for this mode's server state: four GameInfo objects, one per difficulty, plus the
 * selected difficulty index. setAbyssNestInfo parses the server token and feeds each difficulty's
 * JSON string into its GameInfo. That GameInfo derives a game state and six master slots from it.
 * Stage IDs are gathered lazily from the stage table on first use and looked up by difficulty
 * index. MasterInfo is the plain record that GameInfo copies slot data into and out of.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using Coma.Data.Server;

namespace Coma.OutGame.AbyssNest
{
    public class AbyssNestGlobals
    {
        public const int GAME_COUNT = 4;
        public const int MASTER_COUNT = 6;
        /// <summary>
        /// Built on the first getStageIDByDifficultyIndex call and kept afterward. Its order is the
        /// order StageTable.FindAll returns.
        /// </summary>
        private static List<int> stageIDList;
        private static CommonDataClass.DC_ABYSS_NEST_INFO abyss_nest_info;
        /// <summary>
        /// Held within 0 to 3 because the setter rejects other values, so selectedGameInfo can
        /// index the array without a check.
        /// </summary>
        private static int _selectedDifficultyIndex = 0;
        /// <summary>
        /// Four instances, each built with its own difficulty index. They are updated in place and
        /// never replaced, so held references stay current.
        /// </summary>
        private static GameInfo[] gameInfoArray = new GameInfo[]{
            new GameInfo(0), new GameInfo(1), new GameInfo(2), new GameInfo(3)
        };

        public static int selectedDifficultyIndex {
            get {
                return _selectedDifficultyIndex;
            }
            set {
                // Out-of-range values are dropped silently, and the previous selection is kept.
                if(value < 0 || value >= GAME_COUNT) {
                    return;
                }

                _selectedDifficultyIndex = value;
            }
        }
        
        public static GameInfo selectedGameInfo {
            get {
                return gameInfoArray[_selectedDifficultyIndex];
            }
        }

        /// <summary>
        /// Returns null outside 0 to 3. The screen only calls it with 0 to 3.
        /// </summary>
        public static GameInfo getGameInfo(int index) {
            if(index < 0 || index >= GAME_COUNT) {
                return null;
            }

            return gameInfoArray[index];
        }

        /// <summary>
        /// Does nothing for a null token. Difficulty i reads field d(i+1)_info, so index 0 reads
        /// d1_info. Each field is a JSON string parsed and handed to that GameInfo.
        /// </summary>
        public static void setAbyssNestInfo(JToken jt) {
            if(jt == null) {
                return;
            }

            abyss_nest_info = jt.ToObject<CommonDataClass.DC_ABYSS_NEST_INFO>();
            for(int i = 0; i < GAME_COUNT; ++i) {
                string data = null;

                if(i == 0) {
                    data = abyss_nest_info.d1_info;
                } else if(i == 1) {
                    data = abyss_nest_info.d2_info;
                } else if(i == 2) {
                    data = abyss_nest_info.d3_info;
                } else if(i == 3) {
                    data = abyss_nest_info.d4_info;
                }

                gameInfoArray[i].setData(JObject.Parse(data));
            }
        }

        /// <summary>
        /// Index 0 gives the first stage of this mode, index 1 the second, and so on. Returns -1
        /// for a negative index or one at or beyond the number of stages found.
        /// </summary>
        public static int getStageIDByDifficultyIndex(int index) {
            if(stageIDList == null) {
                stageIDList = new List<int>();
                List<StageTable> list = Coma.Data.StageTable.FindAll(x => (int)x.modeType == (int)GameModeType.ABYSS_NEST);
                list.ForEach(x => {
                    stageIDList.Add(x.ID);
                });
            }

            if(index < 0 || index >= stageIDList.Count) {
                return -1;
            }

            return stageIDList[index];
        }
    }

    /// <summary>
    /// Per-difficulty state: a game state derived from the server record and six master slots.
    /// Indices 0 to 2 are base slots and 3 to 5 are VIP slots.
    /// </summary>
    public class GameInfo
    {
        public GameState gameState { get; private set; }
        public AbyssNestDifficultyInfo difficultyInfo { get; private set; }

        MasterInfo[] masterInfoArray;
        /// <summary>
        /// Picks this difficulty's character from each master's abyss_state when deciding whether
        /// the master is alive.
        /// </summary>
        int difficultyIndex = -1;

        public GameInfo(int difficultyIndex) {
            this.difficultyIndex = difficultyIndex;
            
            masterInfoArray = new MasterInfo[6] {
                new MasterInfo(),new MasterInfo(),new MasterInfo(),new MasterInfo(),new MasterInfo(),new MasterInfo()  
            };
        }
        
        /// <summary>
        /// The state stays None unless the record's utime falls within today. If it does, state 2
        /// means Fail. Otherwise cur_rnd 0 means Success and any other round means Fail.
        /// </summary>
        public void setData(JToken d_info) {
            difficultyInfo = d_info.ToObject<AbyssNestDifficultyInfo>();
            
            gameState = GameState.None;
            if(difficultyInfo != null && SBBUIUtil.IsInToday(difficultyInfo.utime)) {
                if(difficultyInfo.state == 2) {
                    gameState = GameState.Fail;
                } else {
                    if(difficultyInfo.cur_rnd == 0) {
                        gameState = GameState.Success;
                    } else {
                        gameState = GameState.Fail;
                    }
                }
            }
            
            List<int> list;
            // With no run today, the slots come from the player's saved slots. Otherwise they come
            // from the record's s1 to s3 and vs1 to vs3.
            if(gameState == GameState.None) {
                int[] slots = DataManager.Instance.GetSlots();
                list = new List<int>(slots);
            } else {
                if(difficultyInfo != null) {
                    list = new List<int>();

                    list.Add(difficultyInfo.s1);
                    list.Add(difficultyInfo.s2);
                    list.Add(difficultyInfo.s3);
                    list.Add(difficultyInfo.vs1);
                    list.Add(difficultyInfo.vs2);
                    list.Add(difficultyInfo.vs3);
                } else {
                    list = new List<int>();
                }
            }
            // Pads short lists with 0 (empty) up to six entries. Only the first six entries are
            // read.
            for(int i = list.Count; i < 6; ++i) {
                list.Add(0);
            }
            for(int i = 0; i < 6; ++i) {
                int sid = list[i];
                bool isLive = true;
                string name = null;

                // A sid not found among the owned masters is turned into an empty slot.
                if(sid > 0) {
                    CommonDataClass.DC_CHAR item = DataManager.Instance.masters.Find(x => x.sid == sid);
                    if(item == null) {
                        sid = 0;
                    } else {
                        // Fail marks every filled slot dead. Success reads this difficulty's
                        // character of abyss_state, where subtracting 48 turns '0' to '9' into its
                        // digit and 1 means dead. Example: "0100" at difficulty 1 gives 1, so the
                        // slot is dead.
                        if(gameState == GameState.Fail) {
                            isLive = false;
                        } else if(gameState != GameState.None) {
                            int abyss_state = item.abyss_state[difficultyIndex] - 48;
                            isLive = (abyss_state != 1);
                        }
                        name = item.GetMaster().name;
                    }
                }

                masterInfoArray[i].id = sid;
                masterInfoArray[i].isLive = isLive;
                masterInfoArray[i].name = name;
            }
        }

        /// <summary>
        /// Only allowed while the state is None, and logs an error otherwise. Bad indexes and IDs
        /// not among the owned masters are ignored. A placed master always starts alive.
        /// </summary>
        public void setMaster(int index, int masterID) {
            if(gameState != GameState.None) {
                Debug.LogError("Coma.OutGame.AbyssNest.GameInfo::setMaster()\nmaster setting error!");
                return;
            }
            
            if(index < 0 || index >= AbyssNestGlobals.MASTER_COUNT) {
                return;
            }
            
            CommonDataClass.DC_CHAR master = DataManager.Instance.masters.Find(x => x.sid == masterID);
            if(master == null) {
                return;
            }
            
            masterInfoArray[index].id = masterID;
            masterInfoArray[index].isLive = true;
            masterInfoArray[index].name = master.GetMaster().name;
        }

        /// <summary>
        /// Marks dead the first slot whose name contains the given text, ignoring case. Slots with
        /// no name are skipped, and at most one slot changes per call.
        /// </summary>
        public void setDeadMaster(string name) {
            for(int i = 0; i < AbyssNestGlobals.MASTER_COUNT; ++i) {
                if(string.IsNullOrEmpty(masterInfoArray[i].name)) {
                    continue;
                }
                
                if(masterInfoArray[i].name.ToLower().Contains(name.ToLower())) {
                    masterInfoArray[i].isLive = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a fresh array of the six slot IDs, with 0 for empty slots.
        /// </summary>
        public int[] getMasterIDArray() {
            int[] array = new int[6];
            for(int i = 0; i < AbyssNestGlobals.MASTER_COUNT; ++i) {
                array[i] = masterInfoArray[i].id;
            }

            return array;
        }

        public int[] getMasterStateArray() {
            int[] array = new int[6];
            for(int i = 0; i < AbyssNestGlobals.MASTER_COUNT; ++i) {
                array[i] = getMasterState(i);
            }

            return array;
        }

        /// <summary>
        /// Encodes a slot as 1 for a live master and 0 for a dead master or an empty base slot. An
        /// empty VIP slot (index 3 to 5) gives 2, and an out-of-range index gives 0. Example: an
        /// empty slot 4 gives 2, while a dead master in slot 4 gives 0.
        /// </summary>
        private int getMasterState(int index) {
            if(index < 0 || index >= AbyssNestGlobals.MASTER_COUNT) {
                return 0;
            }
            
            if(index < 3) {
                if(masterInfoArray[index].id == 0) {
                    return 0;
                }
                
                return (masterInfoArray[index].isLive ? 1 : 0);
            } else {
                if(masterInfoArray[index].id == 0) {
                    return 2;
                }
                
                return (masterInfoArray[index].isLive ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns non-empty slot IDs in slot order. With false, dead masters are left out.
        /// </summary>
        public List<int> getMasterIDList(bool includeDeadMaster) {
            List<int> list = new List<int>();
            
            for(int i = 0; i < AbyssNestGlobals.MASTER_COUNT; ++i) {
                if(masterInfoArray[i].id > 0) {
                    if(includeDeadMaster) {
                        list.Add(masterInfoArray[i].id);
                    } else {
                        if(masterInfoArray[i].isLive) {
                            list.Add(masterInfoArray[i].id);
                        }
                    }
                }
            }
            
            return list;
        }

        /// <summary>
        /// Writes into the caller's object so one instance can be reused. An out-of-range index
        /// yields an empty slot marked alive.
        /// </summary>
        public void getMasterInfo(int index, MasterInfo masterInfo) {
            if(index < 0 || index >= AbyssNestGlobals.MASTER_COUNT) {
                masterInfo.id = 0;
                masterInfo.isLive = true;
                masterInfo.name = null;
                return;
            }
            
            masterInfo.id = masterInfoArray[index].id;
            masterInfo.isLive = masterInfoArray[index].isLive;
            masterInfo.name = masterInfoArray[index].name;
        }
    }
    
    public class MasterInfo
    {
        public int id;
        public bool isLive;
        public string name;

        /// <summary>
        /// By default the record is empty and not alive, which matches the slots of a freshly built
        /// GameInfo.
        /// </summary>
        public MasterInfo(int id = 0, bool isLive = false, string name = null) {
            this.id = id;
            this.isLive = isLive;
            this.name = name;
        }
    }
}
