/*
 * Keeps the player's local settings and progress in static fields of SaveData. Each object is
 * stored in PlayerPrefs as AES-encrypted JSON under its type name. LoadAll compares the stored
 * VERSION string with the version property. On a mismatch it resets everything; otherwise it loads
 * each object and falls back to a full reset if any load throws. It then applies the graphics and
 * sleep options. Several mutating methods on the holder classes call the matching SaveData.SaveX
 * right away, but only SaveAll also calls PlayerPrefs.Save.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Collections.Generic;
using Coma;
using Coma.Game;
using Coma.Game.GUI;
using Coma.Data;
using Coma.Data.UILogic;
using CommonDataClass;
using Coma.OutGame;
using Coma.OutGame.UILogicEvent;
using Coma.Network;
using Newtonsoft.Json;

namespace Coma.Data
{
    /// <summary>
    /// Holds the last login target and credentials. The constructor repeats the field initialisers,
    /// and Load returns a fresh instance with these defaults when nothing is stored.
    /// </summary>
    [System.Serializable]
    public class UserInfo
    {
        public long lastConnectedAUID = 0;
        public int lastConnectedServer = -1;
        public string id = string.Empty;
        public string password = string.Empty;

        public UserInfo()
        {
            lastConnectedAUID = 0;
            lastConnectedServer = -1;
            id = string.Empty;
            password = string.Empty;
        }
    }

    [System.Serializable]
    public class Option
    {
        /// <summary>
        /// Values are stored as int in graphicQuality and matched in SetOption. They are not
        /// consecutive, so a stored number other than 5, 1 or 0 matches no case there.
        /// </summary>
        public enum Qualilty
        {
            best = 5,
            good = 1,
            fast = 0,
        }

        public int graphicQuality; // Qualilty
        public float bgmVolume;
        public bool bgmMute;
        public float sfxVolume;
        public bool sfxMute;
        public string language;
        public string voice;
        public bool sleep;
        public bool auto;

        /// <summary>
        /// These defaults apply on first run and after a reset. Language and voice are read from
        /// PublisherSDK.Instance, which must already be usable when the static initialiser of
        /// SaveData constructs an Option.
        /// </summary>
        public Option()
        {
            graphicQuality = (int)Qualilty.best;
            bgmVolume = 0.3f;
            bgmMute = false;
            sfxVolume = 0.85f;
            sfxMute = false;
            language = PublisherSDK.Instance.DefaultLanguage;
            voice = PublisherSDK.Instance.DefaultVoiceLanguage;
            sleep = false;
            auto = false;
        }
    }

    /// <summary>
    /// Holds per-mode clear records keyed by stage sid.
    /// </summary>
    public abstract class StageInfo
    {
        public Dictionary<int, DC_STAGE_INFO> records = new Dictionary<int, DC_STAGE_INFO>();

        protected StageInfo()
        {
        }

        public virtual void InitStageTable()
        {
            records.Clear();
        }

        /// <summary>
        /// For a known sid, the stored object's clear time and state are overwritten in place, so
        /// any code holding that object sees the new values. An unknown sid stores the passed
        /// object itself.
        /// </summary>
        public virtual void SetStageInfo(DC_STAGE_INFO info)
        {
            if (records.ContainsKey(info.sid))
            {
                var stageData = records[info.sid];
            
                stageData.clr_sec = info.clr_sec;
                stageData.clr_state = info.clr_state;
                stageData.sid = info.sid;
            }
            else
            {
                records.Add(info.sid, info);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, so callers must check the result.
        /// </summary>
        public virtual DC_STAGE_INFO GetStageInfo(int id)
        {
            if (records.ContainsKey(id))
                return records[id];
            return null;
        }
    }

    public class StoryMode : StageInfo
    {
        public int lastPlayedStage;
        public JObject max_stage = new JObject();

        public StoryMode()
        {
        }

        public void SetLastPlayedStage(int sid)
        {
            lastPlayedStage = sid;
            SaveData.SaveStory();
        }

        /// <summary>
        /// Zero means no stage has been played yet. The method then falls back to the ID of the
        /// first StageTable row and caches it in the field without saving.
        /// </summary>
        public int GetLastPlayedStage()
        {
            if (lastPlayedStage == 0)
            {
                lastPlayedStage = StageTable.table[0].ID;
            }

            return lastPlayedStage;
        }

        /// <summary>
        /// If the stage is missing from StageTable, the method falls back to the first book, or to
        /// 0 when BookTable is empty.
        /// </summary>
        public int GetLastPlayedBook()
        {
            var stage = StageTable.Find(e => e.ID == GetLastPlayedStage());

            if (stage != null)
            {
                return stage.bookID;
            }

            return BookTable.table.Count > 0 ? BookTable.table[0].ID : 0;
        }

        /// <summary>
        /// A chapter has six stage slots, so the stage is matched against all six. With no match,
        /// the first chapter of ChapterTable is used.
        /// </summary>
        public int GetLastPlayedChapter()
        {
            var stage = GetLastPlayedStage();
            var chapter = ChapterTable.Find(e => e.stage1ID == stage || e.stage2ID == stage || e.stage3ID == stage || e.stage4ID == stage || e.stage5ID == stage || e.stage6ID == stage);

            return chapter != null ? chapter.ID : ChapterTable.table[0].ID;
        }

        public override void InitStageTable()
        {
            base.InitStageTable();
            max_stage = new JObject();
        }

        /// <summary>
        /// total is fixed at 216, which equals the 12 chapters read here times six stages each
        /// times at most three stars per stage. bookData is indexed by the column names chapter1ID
        /// to chapter12ID.
        /// </summary>
        public void GetBookStars(int bookID, out int gain, out int total)
        {
            total = 216;
            gain = 0;
            var bookData = BookTable.Get(bookID);

            for (int i = 0; i < 12; i++)
            {
                var id = (int)bookData[string.Format("chapter{0}ID", i + 1)];
                gain += GetChapterStar(id);
            }            
        }

        /// <summary>
        /// Sums GetStageStar over the columns stage1ID to stage6ID. IDs missing from StageTable and
        /// stages without a record add nothing. An unknown chapter yields 0.
        /// </summary>
        public int GetChapterStar(int chapterID)
        {
            var chapter = ChapterTable.Get(chapterID);

            if (chapter == null)
            {
                return 0;
            }

            var count = 0;

            for (int i = 0; i < 6; ++i)
            {
                var stage = StageTable.Get((int)chapter[string.Format("stage{0}ID", i + 1)]);

                if (stage == null)
                {
                    continue;
                }
                if (records.ContainsKey(stage.ID))
                {
                    count += GetStageStar(stage.ID);
                }
            }

            return count;
        }

        /// <summary>
        /// Stars are clr_state minus 3, floored at 0. For example, clr_state 5 gives 2 stars, 6
        /// gives 3, and any value up to 3 gives none. Accounts at admin level 10 or higher skip
        /// this and get 3.
        /// </summary>
        public int GetStageStar(int stageID)
        {
            var myData = Singleton<DataManager>.Instance.accountInfo;

            if (myData.acnt_admin_lv >= 10)
            {
                //관리자 계정은 접근제한 없음
                return 3;
            }

            if (records.ContainsKey(stageID))
            {            
                var data = records[stageID];

                if (data != null)
                {
                    return Mathf.Max(0, data.clr_state - 3);
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads clearance from the account's max_stage JSON string, not from records or the
        /// max_stage field, and parses it on every call. The JSON maps a book ID string to the
        /// highest cleared stage ID. Example: {"2": 205} makes stage 204 of book 2 clear and stage
        /// 206 not clear.
        /// </summary>
        public bool IsStageClear(int stage_id)
        {
            var Stage = StageTable.Get(stage_id);

            if (Stage != null)
            {
                var max_stages = JObject.Parse(Singleton<DataManager>.Instance.accountInfo.max_stage);
                return (max_stages[Stage.bookID.ToString()] != null && stage_id <= (int)max_stages[Stage.bookID.ToString()]);
            }

            return false;
        }
    }

    /// <summary>
    /// Adds only a max_stage counter, which is reset to 0 together with the records.
    /// </summary>
    public class ChaosForestMode : StageInfo
    {
        public int max_stage;

        public ChaosForestMode()
        {
        }

        public override void InitStageTable()
        {
            base.InitStageTable();
            max_stage = 0;
        }
    }

    /// <summary>
    /// value starts as DateTime.MinValue until something assigns it.
    /// </summary>
    public class TimeData
    {
        public DateTime value = DateTime.MinValue;
    }

    /// <summary>
    /// runeDic maps each rune sid to the amount last saved by SaveRune. A rune counts as new while
    /// its current amount in DataManager exceeds that number. Example: saved 2 and owned 3 means
    /// new; after SaveRune for its group, both are 3.
    /// </summary>
    public class RuneChecker
    {
        public Dictionary<int, int> runeDic = new Dictionary<int, int>();

        public RuneChecker()
        {

        }
        
        /// <summary>
        /// A rune never saved reads as 0, so any positive amount counts as new.
        /// </summary>
        int getSavedValue(int runeID)
        {
            if(runeDic.ContainsKey(runeID))
            {
                return runeDic[runeID];
            }
            return 0;
        }

        //모든 룬그룹에서 새로운 룬이 있으면 true
        public bool hasNewRune()
        {
            for(int i = 0, j = Singleton<DataManager>.Instance.runes.Count; i < j; i++)
            {
                CommonDataClass.DC_RUNE r = Singleton<DataManager>.Instance.runes[i];

                if (r.amount <= 0)
                    continue;
                if (r.amount > getSavedValue(r.sid))
                    return true;
            }
            return false;
        }

        //특정 룬그룹에서 새로운 룬이 있으면 true
        public bool hasNewRune(int runeGroupID)
        {
            // Checks only the group's runes that are not equipped. A null list means nothing new.
            List<CommonDataClass.DC_RUNE> lst = Singleton<DataManager>.Instance.getRuneListWithoutEquippedInGroup(runeGroupID);
            if (lst == null)
                return false;

            for (int i = 0, j = lst.Count; i < j; i++)
            {
                if (lst[i].amount > getSavedValue(lst[i].sid))
                    return true;
            }
            return false;
        }

        public bool isNewRune(int runeID)
        {
            CommonDataClass.DC_RUNE r = Singleton<DataManager>.Instance.runes.Find(x => x.sid == runeID);
            if (r == null)
                return false;

            return (r.amount > getSavedValue(runeID));
        }

        /// <summary>
        /// Records the current amounts of the group's unequipped runes and persists them. Runes in
        /// other groups, and equipped ones, keep their old saved amounts.
        /// </summary>
        public void SaveRune(int runeGroupID)
        {
            List<CommonDataClass.DC_RUNE> lst = Singleton<DataManager>.Instance.getRuneListWithoutEquippedInGroup(runeGroupID);
            if (lst == null)
                return;

            for (int i = 0, j = lst.Count; i < j; i++)
                runeDic[lst[i].sid] = lst[i].amount;

            SaveData.SaveRuneChecker();
        }
    }

    /// <summary>
    /// Tracks, per popup group, whether the player chose to hide the popup for today. todaySkip and
    /// lastOpenDay are public and get saved. popupDict is private, so JObject.FromObject leaves it
    /// out, and SetImagePopups must run after a load before GetPopups returns anything.
    /// </summary>
    public class TodaySkip
    {
        public Dictionary<long, bool> todaySkip = new Dictionary<long, bool>();
        /// <summary>
        /// Only the day of the month is kept, and IsPopupExist compares just that number with
        /// today's.
        /// </summary>
        public int lastOpenDay = DateTime.Now.Day;

        private Dictionary<long, List<DC_IMAGEPOPUP>> popupDict = new Dictionary<long, List<DC_IMAGEPOPUP>>();

        public TodaySkip()
        {

        }

        public void SetOpened()
        {
            lastOpenDay = DateTime.Now.Day;
            SaveData.SaveTodaySkip();
        }

        /// <summary>
        /// Returns one popup per group, chosen by current language, then "en", then the group's
        /// first entry.
        /// </summary>
        public List<DC_IMAGEPOPUP> GetPopups()
        {
            var popups = new List<DC_IMAGEPOPUP>();

            foreach (var item in popupDict)
            {
                popups.Add(FindCurrentLangPopup(item.Value));
            }

            return popups;
        }

        DC_IMAGEPOPUP FindCurrentLangPopup(List<DC_IMAGEPOPUP> popupList)
        {
            var popup = popupList.Find(x => x.countryCode == Localization.language);

            if (popup == null)
            {
                popup = popupList.Find(x => x.countryCode == "en");
            }

            if (popup == null)
            {
                popup = popupList.GetFirst();
            }

            return popup;
        }

        /// <summary>
        /// Rebuilds popupDict from the array, adds unseen groups to todaySkip as not skipped, and
        /// drops todaySkip groups no longer offered. Removals are collected first because a
        /// Dictionary cannot change while it is enumerated. A token that is not a JArray leaves
        /// popupDict empty and todaySkip unchanged.
        /// </summary>
        public void SetImagePopups(JToken token)
        {
            popupDict.Clear();

            var array = token as JArray;

            if (array == null)
            {
                return;
            }

            foreach (var item in array)
            {
                var popup = item.ToObject<DC_IMAGEPOPUP>();

                if (!todaySkip.ContainsKey(popup.group))
                {
                    todaySkip.Add(popup.group, false);
                }

                if (!popupDict.ContainsKey(popup.group))
                {
                    popupDict.Add(popup.group, new List<DC_IMAGEPOPUP>());
                }

                popupDict[popup.group].Add(popup);
            }

            var removedList = new List<long>();

            foreach (var item in todaySkip)
            {
                if (!popupDict.ContainsKey(item.Key))
                {
                    removedList.Add(item.Key);
                }
            }

            foreach (var item in removedList)
            {
                todaySkip.Remove(item);
            }

            SaveData.SaveTodaySkip();
        }

        /// <summary>
        /// An unknown group is only logged, and the data is still saved.
        /// </summary>
        public void SetTodaySkip(long group, bool toggle)
        {
            if (todaySkip.ContainsKey(group))
            {
                todaySkip[group] = toggle;
            }
            else
            {
                Debug.LogError("no key in today skip");
            }

            SaveData.SaveTodaySkip();
        }

        public void UncheckAll()
        {
            var keyList = new List<long>(todaySkip.Keys);

            for (int i = 0; i < keyList.Count; i++)
            {
                todaySkip[keyList[i]] = false;
            }

            SaveData.SaveTodaySkip();
        }

        /// <summary>
        /// An unknown group is logged and returns false, so its popup is treated as not skipped.
        /// </summary>
        public bool GetTodaySkip(long group)
        {
            bool result = false;

            if (!todaySkip.TryGetValue(group, out result))
            {
                Debug.LogError("no key in today skip");
            }

            return result;
        }

        /// <summary>
        /// A change of day clears every skip flag first, but lastOpenDay is updated only by
        /// SetOpened. Returns true while any group is not skipped, and false when todaySkip is
        /// empty.
        /// </summary>
        public bool IsPopupExist()
        {
            var now = DateTime.Now;

            if (now.Day != lastOpenDay)
            {
                UncheckAll();
            }

            foreach (var item in todaySkip)
            {
                if (item.Value == false)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// rewardList stays null until saveRewardList or a load sets it.
    /// </summary>
    public class OADData
    {
        public List<DC_OAD_REWARD> rewardList;

        public OADData()
        {

        }

        public void saveRewardList(List<DC_OAD_REWARD> list)
        {
            rewardList = list;
            SaveData.SaveOADData();
        }
    }

    public class SaveData
    {
        public SaveData()
        {
        }

        public static UserInfo info = new UserInfo();
        public static Option option = new Option();
        public static StoryMode story = new StoryMode();
        public static ChaosForestMode chaosForest = new ChaosForestMode();
        public static TimeData getAccountRankTime = new TimeData();
        public static RuneChecker runeChecker = new RuneChecker();
        public static TodaySkip todaySkip = new TodaySkip();
        public static OADData oadData = new OADData();

        /// <summary>
        /// Any change to this string makes the next LoadAll reset all saved data, options included.
        /// </summary>
        public static string version
        {
            get
            {
                return "1.0.0.3";
            }
        }

        /// <summary>
        /// Replaces every holder with a fresh instance, keeping options when asked, then writes the
        /// version and saves everything. Code that kept a reference to an old instance goes on
        /// using the old object.
        /// </summary>
        public static void ResetAll(bool exceptOption = false)
        {
            if (!exceptOption)
            {
                option = new Option();
            }

            info = new UserInfo();
            story = new StoryMode();
            chaosForest = new ChaosForestMode();
            getAccountRankTime = new TimeData();
            runeChecker = new RuneChecker();
            todaySkip = new TodaySkip();
            oadData = new OADData();

            story.InitStageTable();
            chaosForest.InitStageTable();

            PlayerPrefs.SetString("VERSION", version);

            SaveAll();
        }

        public static void LoadAll()
        {
            var stored = PlayerPrefs.GetString("VERSION");

            // A missing VERSION key reads as an empty string, which fails the comparison and
            // triggers a reset on first run.
            if (!stored.Equals(version))
            {
                ResetAll();
            }
            else
            {
                try
                {
                    info = Load<UserInfo>();
                    option = Load<Option>();
                    story = Load<StoryMode>();
                    chaosForest = Load<ChaosForestMode>();
                    getAccountRankTime = Load<TimeData>();
                    runeChecker = Load<RuneChecker>();
                    todaySkip = Load<TodaySkip>();
                    oadData = Load<OADData>();
                }
                catch
                {
                    ResetAll();
                }
            }

            SetOption();

            // sleep false keeps the screen awake; true leaves the timeout to the system.
            if (!option.sleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }

        /// <summary>
        /// Sets frame rate and physics step for the stored quality. Only good and fast also turn
        /// off vSync and soft vegetation. A value matching no case changes no settings but still
        /// sends ApplyOption and triggers the collection.
        /// </summary>
        public static void SetOption()
        {
            switch (option.graphicQuality)
            {
                case ((int)Option.Qualilty.best):
                    {
                        Application.targetFrameRate = 60;
                        Time.fixedDeltaTime = 0.016f;
                        break;
                    }
                case ((int)Option.Qualilty.good):
                    {
                        Application.targetFrameRate = 60;
                        Time.fixedDeltaTime = 0.01f;

                        QualitySettings.vSyncCount = 0;
                        QualitySettings.softVegetation = false;

                        break;
                    }
                case ((int)Option.Qualilty.fast):
                    {
                        Application.targetFrameRate = 30;
                        Time.fixedDeltaTime = 0.02f;

                        QualitySettings.vSyncCount = 0;
                        QualitySettings.softVegetation = false;

                        break;
                    }
            }

            EventManager.Send(new Coma.Game.Event.ApplyOption(option.graphicQuality), false);
            SceneBase.GarbageCollet();
        }

        public static void SaveAll()
        {
            Save(info);
            Save(option);
            Save(story);
            Save(chaosForest);
            Save(getAccountRankTime);
            Save(runeChecker);
            Save(todaySkip);
            Save(oadData);

            PlayerPrefs.Save();
        }

        public static void SaveAccountInfo()
        {
            Save(info);
        }

        /// <summary>
        /// Reapplies the settings so a changed option takes effect at once.
        /// </summary>
        public static void SaveOption()
        {
            Save(option);
            SetOption();
        }

        public static void SaveStory()
        {
            Save(story);
        }

        public static void SaveChaosForest()
        {
            Save(chaosForest);
        }

        public static void SaveGetAccountRankTime()
        {
            Save(getAccountRankTime);
        }

        public static void SaveRuneChecker()
        {
            Save(runeChecker);
        }

        public static void SaveTodaySkip()
        {
            Save(todaySkip);
        }

        public static void SaveOADData()
        {
            Save(oadData);
        }

        /// <summary>
        /// Serialises, encrypts and stores under the type's short name, so renaming a class leaves
        /// its stored data unread.
        /// </summary>
        protected static void Save<T>(T data) where T : new()
        {
            var json = JObject.FromObject(data).ToString();
            json = Crypto.AESEncrypt256(json, "AES_KEY_PLACEHOLDER_0123456789AB");
            PlayerPrefs.SetString(typeof(T).Name, json);
        }

        /// <summary>
        /// An empty entry yields new T(), since default(T) is null for these reference types.
        /// Decryption and JSON errors propagate to the catch in LoadAll.
        /// </summary>
        protected static T Load<T>() where T : new()
        {
            var data = PlayerPrefs.GetString(typeof(T).Name);

            if (string.IsNullOrEmpty(data))
            {
                return default(T) != null ? default(T) : new T();
            }

            data = Crypto.AESDecrypt256(data, "AES_KEY_PLACEHOLDER_0123456789AB");
            JObject json = JObject.Parse(data);

            return json.ToObject<T>();
        }
    }
}
