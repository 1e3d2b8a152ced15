/*
 * Builds a popup that lists where the player can go to get or unlock a feature, and lets them jump
 * there. Show stores a guide type and an optional id. SetData then looks up one Shortcut row,
 * turns its non-empty slots (up to five) into ContentsItem entries and sizes the scroll view. The
 * scroll view calls OnInitializeItem for each row, which labels the row, decides from account
 * level, story clears or the max_stage record whether it is locked, and wires its button. Rows are
 * named by their index, so OnShortcutClick can map a pressed button back to its entry.
 * SetContentsShortcut is static and public, so any caller can get the same title, unlock rules and
 * scene jump for a content type.
 */
using Coma.Data;
using Coma.Game;
using Coma.UI;
using Coma.UI.Component;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame
{
    public class ContentsGuide : PopupBase
    {
        /// <summary>
        /// SetData compares each member's numeric value against Shortcut.searchType, so the member
        /// order must match those table values.
        /// </summary>
        public enum Type
        {
            None,
            Core,
            Rune,
            Master,
        }

        /// <summary>
        /// The values follow the slot codes read from the Shortcut table; 0 marks an empty slot,
        /// which SetData skips.
        /// </summary>
        public enum AcquireType
        {
            None = 0,
            Contents = 1,
            StoryMode = 2,
            Chapter = 3,
        }

        /// <summary>
        /// One guide row: the kind of destination, plus a parameter whose meaning depends on that
        /// kind (a ContentsType for Contents, a stage SID for StoryMode, a chapter ID for Chapter).
        /// </summary>
        public struct ContentsItem
        {
            public ContentsItem(ContentsGuide.AcquireType acquire, int param)
            {
                this.acquire = acquire;
                this.param = param;
            }

            /// <summary>
            /// The raw table value is cast without a range check. A code outside the enum matches
            /// no case in OnInitializeItem or OnShortcutClick, so that row keeps the template's
            /// labels and button state.
            /// </summary>
            public ContentsItem(int acquire, int param)
            {
                this.acquire = (ContentsGuide.AcquireType)acquire;
                this.param = param;
            }

            public ContentsGuide.AcquireType acquire;

            public int param;
        }

        /// <summary>
        /// The row count is set through this view's SetDataCount, and rows are filled through its
        /// onInitializeItem callback.
        /// </summary>
        public SBBUIScrollView scrollView;

        private ContentsGuide.Type type = ContentsGuide.Type.None;

        /// <summary>
        /// Optional filter on Shortcut.searchParam; 0 takes the first Shortcut row of the current
        /// type whatever its parameter.
        /// </summary>
        private int sid;

        /// <summary>
        /// SetData rebuilds this list on every Show. Both OnInitializeItem and OnShortcutClick
        /// index it by row position, so it must match the rows on screen.
        /// </summary>
        private List<ContentsGuide.ContentsItem> items = new List<ContentsGuide.ContentsItem>();

        protected override void Awake()
        {
            base.Awake();
            // Removes whatever child objects sit under the scroll view before any data is set, so
            // only rows created for the current items appear.
            this.scrollView.transform.RemoveAllChild();
        }

        protected override void Start()
        {
            base.Start();
            // Every row the view creates is filled by OnInitializeItem, which receives that row's
            // index into items.
            this.scrollView.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.OnInitializeItem);
        }

        public override void Initialize(bool isAdditiveUI)
        {
            base.Initialize(isAdditiveUI);
            // StoryMode and Chapter jumps call ChangeScene on this cached scene. Both check it for
            // null, so without a SceneBase parent those jumps do nothing.
            this.scene = base.transform.GetComponentInParent<SceneBase>();
        }

        /// <summary>
        /// Type and sid must be stored before SetData. SetData runs before the base Show so the
        /// list and row count are ready when the popup opens.
        /// </summary>
        public void Show(ContentsGuide.Type type, int sid = 0, PopupBase.Callback callback = null)
        {
            this.type = type;
            this.sid = sid;
            this.SetData();
            base.Show(callback);
        }

        /// <summary>
        /// Fills the row for items[index]. Contents rows lock on account level and an optional
        /// story clear; StoryMode and Chapter rows lock on the max_stage record. A locked row gets
        /// a disabled button and the lock text.
        /// </summary>
        private void OnInitializeItem(GameObject go, int index)
        {
            ContentsGuide.ContentsItem cc = this.items[index];
            // OnShortcutClick parses this name from the button's parent to find the entry, so the
            // Button must stay a direct child of the row.
            go.name = index.ToString();
            // This is the generic handler; the Contents and Chapter cases below also attach their
            // own jumps to the same button.
            go.transform.SetChildButtonOnClickHandler("Button", new EventDelegate.Callback(this.OnShortcutClick));
            bool flag = false;
            switch (cc.acquire)
            {
                case ContentsGuide.AcquireType.Contents:
                    {
                        string text = string.Empty;
                        UISprite component = go.transform.FindComponent<UISprite>("Icon", true);
                        UIButton component2 = go.transform.FindComponent<UIButton>("Button", true);
                        int num = 1;
                        int num2 = 0;
                        ExtraGameMode extraGameMode = null;
                        // Fills the title key, minimum level and required clear stage, and sets
                        // the icon and the button's scene jump for this content type.
                        ContentsGuide.SetContentsShortcut(component2, (ContentsType)cc.param, out text, out num, out num2, component);
                        // The row unlocks once the account level reaches minLevel. A nonzero
                        // minStage also requires that stage to be cleared. For example, minLevel
                        // 10 and minStage 0 at level 12 unlock the row with no story check.
                        flag = (Singleton<DataManager>.Instance.accountInfo.lv >= num);
                        if (flag && num2 != 0)
                        {
                            flag = SaveData.story.IsStageClear(num2);
                        }
                        go.transform.localize("Label", text, new object[0]);
                        go.transform.SetChildButtonEnabled("Button", flag);
                        // An unlocked row shows the shortcut text on an enabled button.
                        go.transform.localize("Button/Label", (!flag) ? "UI.Common.Guide.Lock" : "UI.Common.Guide.Shortcut", new object[0]);
                        break;
                    }
                case ContentsGuide.AcquireType.StoryMode:
                    {
                        UISprite component3 = go.transform.FindComponent<UISprite>("Icon", true);
                        component3.spriteName = "GoAdventure";
                        StageTable stageTable = StageTable.Get(cc.param);
                        BookTable sbook = BookTable.Get(stageTable.bookID);
                        int chapterIndex = 0;
                        int sstageIndex = 0;
                        int sbookID = 0;
                        int schapterIndex = 0;
                        // Finds which chapter lists this stage and in which of its six slots; both
                        // stay 0 if no chapter lists it.
                        this.GetStageInfo(cc.param, out sbookID, out schapterIndex, out sstageIndex);
                        // Maps the chapter ID to its 1-based position in the book by checking all
                        // twelve slots. A later matching slot overwrites an earlier one, and no
                        // match leaves 0.
                        if (sbook.chapter1ID == schapterIndex)
                        {
                            chapterIndex = 1;
                        }
                        if (sbook.chapter2ID == schapterIndex)
                        {
                            chapterIndex = 2;
                        }
                        if (sbook.chapter3ID == schapterIndex)
                        {
                            chapterIndex = 3;
                        }
                        if (sbook.chapter4ID == schapterIndex)
                        {
                            chapterIndex = 4;
                        }
                        if (sbook.chapter5ID == schapterIndex)
                        {
                            chapterIndex = 5;
                        }
                        if (sbook.chapter6ID == schapterIndex)
                        {
                            chapterIndex = 6;
                        }
                        if (sbook.chapter7ID == schapterIndex)
                        {
                            chapterIndex = 7;
                        }
                        if (sbook.chapter8ID == schapterIndex)
                        {
                            chapterIndex = 8;
                        }
                        if (sbook.chapter9ID == schapterIndex)
                        {
                            chapterIndex = 9;
                        }
                        if (sbook.chapter10ID == schapterIndex)
                        {
                            chapterIndex = 10;
                        }
                        if (sbook.chapter11ID == schapterIndex)
                        {
                            chapterIndex = 11;
                        }
                        if (sbook.chapter12ID == schapterIndex)
                        {
                            chapterIndex = 12;
                        }
                        // The label is the book title followed by chapter-stage. For example, the
                        // stage in slot 3 of the book's second chapter reads "Title 2-3".
                        go.transform.localizeFunc("Label", () => string.Format("{0} {1}-{2}", Localization.Get(sbook.bookTitle), chapterIndex, sstageIndex));
                        // The row is playable only if the stage SID does not exceed the highest
                        // SID recorded for its book in max_stage.
                        flag = this.IsPlayableStage(cc.param);
                        go.transform.SetChildButtonEnabled("Button", flag);
                        go.transform.localize("Button/Label", (!flag) ? "UI.Common.Guide.Lock" : "UI.Common.Guide.Shortcut", new object[0]);
                        break;
                    }
                case ContentsGuide.AcquireType.Chapter:
                    {
                        UISprite component4 = go.transform.FindComponent<UISprite>("Icon", true);
                        component4.spriteName = "GoAdventure";
                        int chapterIndex = 0;
                        int firstStage = 0;
                        BookTable book = null;
                        // Scans books in table order and stops at the first book that lists the
                        // chapter in any of its twelve slots.
                        for (int i = 0; i < BookTable.table.Count; i++)
                        {
                            BookTable bookTable = BookTable.table[i];
                            if (bookTable.chapter1ID == cc.param)
                            {
                                chapterIndex = 1;
                            }
                            if (bookTable.chapter2ID == cc.param)
                            {
                                chapterIndex = 2;
                            }
                            if (bookTable.chapter3ID == cc.param)
                            {
                                chapterIndex = 3;
                            }
                            if (bookTable.chapter4ID == cc.param)
                            {
                                chapterIndex = 4;
                            }
                            if (bookTable.chapter5ID == cc.param)
                            {
                                chapterIndex = 5;
                            }
                            if (bookTable.chapter6ID == cc.param)
                            {
                                chapterIndex = 6;
                            }
                            if (bookTable.chapter7ID == cc.param)
                            {
                                chapterIndex = 7;
                            }
                            if (bookTable.chapter8ID == cc.param)
                            {
                                chapterIndex = 8;
                            }
                            if (bookTable.chapter9ID == cc.param)
                            {
                                chapterIndex = 9;
                            }
                            if (bookTable.chapter10ID == cc.param)
                            {
                                chapterIndex = 10;
                            }
                            if (bookTable.chapter11ID == cc.param)
                            {
                                chapterIndex = 11;
                            }
                            if (bookTable.chapter12ID == cc.param)
                            {
                                chapterIndex = 12;
                            }
                            if (chapterIndex != 0)
                            {
                                book = bookTable;
                                // The lock state and the jump both use stage 1 of the requested
                                // chapter.
                                firstStage = ChapterTable.Get(cc.param).stage1ID;
                                break;
                            }
                        }
                        // The label is the book title and the chapter's position in it, with no
                        // stage number.
                        go.transform.localizeFunc("Label", () => string.Format("{0} {1}", Localization.Get(book.bookTitle), chapterIndex));
                        flag = this.IsPlayableStage(firstStage);
                        go.transform.SetChildButtonEnabled("Button", flag);
                        go.transform.localize("Button/Label", (!flag) ? "UI.Common.Guide.Lock" : "UI.Common.Guide.Shortcut", new object[0]);
                        // The jump opens chapter selection at the chapter's first stage, the same
                        // stage the lock state was checked against.
                        go.transform.SetChildButtonOnClickHandler("Button", delegate ()
                        {
                            if (this.scene != null)
                            {
                                this.scene.ChangeScene("SelectChapter", new SceneParam
                                {
                                    {
                                        "StageSID",
                                        firstStage
                                    }
                                });
                            }
                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// Resolves a stage SID to its book, to the first chapter that holds it in slots 1 to 6,
        /// and to the 1-based slot number. The outputs start at 0, so a stage held by no chapter
        /// gives chapterID 0 and stageIndex 0.
        /// </summary>
        private void GetStageInfo(int sid, out int bookID, out int chapterID, out int stageIndex)
        {
            chapterID = 0;
            stageIndex = 0;
            bookID = 0;
            StageTable stageTable = StageTable.Get(sid);
            BookTable bookTable = BookTable.Get(stageTable.bookID);
            bookID = bookTable.ID;
            List<ChapterTable> table = ChapterTable.table;
            // Chapters are checked in table order and slots 1 to 6 within each; the first hit ends
            // the search.
            for (int i = 0; i < table.Count; i++)
            {
                if (table[i].stage1ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 1;
                    break;
                }
                if (table[i].stage2ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 2;
                    break;
                }
                if (table[i].stage3ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 3;
                    break;
                }
                if (table[i].stage4ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 4;
                    break;
                }
                if (table[i].stage5ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 5;
                    break;
                }
                if (table[i].stage6ID == sid)
                {
                    chapterID = table[i].ID;
                    stageIndex = 6;
                    break;
                }
            }
        }

        /// <summary>
        /// Reads max_stage as a JSON object keyed by book ID string, whose value is the highest
        /// stage SID reached in that book. A stage is playable when its SID is at most that value.
        /// For example, {"3": 30105} makes 30104 and 30105 in book 3 playable, but not 30106.
        /// Unknown stages and books absent from the record return false.
        /// </summary>
        private bool IsPlayableStage(int sid)
        {
            // The record is parsed again on every call, once per StoryMode or Chapter row; a
            // string that is not valid JSON makes JObject.Parse throw.
            JObject jobject = JObject.Parse(Singleton<DataManager>.Instance.accountInfo.max_stage);
            StageTable stageTable = StageTable.Get(sid);
            if (stageTable == null)
            {
                return false;
            }
            if (jobject[stageTable.bookID.ToString()] == null)
            {
                return false;
            }
            if (sid > (int)jobject[stageTable.bookID.ToString()])
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds items from the first Shortcut row whose searchType equals the current type and,
        /// when sid is nonzero, whose searchParam equals sid.
        /// </summary>
        private void SetData()
        {
            this.items.Clear();
            Shortcut shortcut = Shortcut.Find((Shortcut e) => e.searchType == (int)this.type && (this.sid == 0 || e.searchParam == this.sid));
            int num = 0;
            // With no matching row the list stays empty and the view gets a count of 0.
            if (shortcut != null)
            {
                // Slots are read in order 1 to 5 and empty ones are skipped, so rows are packed;
                // for example, filled slots 1 and 3 become rows 0 and 1.
                if (shortcut.shortcut1 != 0)
                {
                    num++;
                    this.items.Add(new ContentsGuide.ContentsItem(shortcut.shortcut1, shortcut.shortcutParam1));
                }
                if (shortcut.shortcut2 != 0)
                {
                    num++;
                    this.items.Add(new ContentsGuide.ContentsItem(shortcut.shortcut2, shortcut.shortcutParam2));
                }
                if (shortcut.shortcut3 != 0)
                {
                    num++;
                    this.items.Add(new ContentsGuide.ContentsItem(shortcut.shortcut3, shortcut.shortcutParam3));
                }
                if (shortcut.shortcut4 != 0)
                {
                    num++;
                    this.items.Add(new ContentsGuide.ContentsItem(shortcut.shortcut4, shortcut.shortcutParam4));
                }
                if (shortcut.shortcut5 != 0)
                {
                    num++;
                    this.items.Add(new ContentsGuide.ContentsItem(shortcut.shortcut5, shortcut.shortcutParam5));
                }
            }
            // num equals items.Count here; the view creates that many rows and calls
            // OnInitializeItem for each.
            this.scrollView.SetDataCount(num);
        }

        /// <summary>
        /// Maps the pressed button to its entry through the index name OnInitializeItem gave its
        /// parent row; a name that does not parse is ignored.
        /// </summary>
        private void OnShortcutClick()
        {
            if (UIButton.current == null)
            {
                return;
            }
            int index = 0;
            if (int.TryParse(UIButton.current.transform.parent.name, out index))
            {
                ContentsGuide.ContentsItem contentsItem = this.items[index];
                switch (contentsItem.acquire)
                {
                    case ContentsGuide.AcquireType.Contents:
                        // Contents buttons already carry the scene jump set by
                        // SetContentsShortcut, so nothing runs here.
                        break;
                    case ContentsGuide.AcquireType.StoryMode:
                    {
                        int num;
                        int num2;
                        int num3;
                        this.GetStageInfo(contentsItem.param, out num, out num2, out num3);
                        if (this.scene != null)
                        {
                            // Opens chapter selection at the listed stage itself.
                            this.scene.ChangeScene("SelectChapter", new SceneParam
                            {
                                {
                                    "StageSID",
                                    contentsItem.param
                                }
                            });
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The outputs start as an empty title, level 1 and no required stage. A null button, or a
        /// type with no case, returns these defaults and attaches no jump. Core and Rune read their
        /// level from GlobalValueTable and leave the icon and minStage untouched. Mission and Store
        /// are open from level 1. The other types copy minLevel and clearStageID from their
        /// ExtraGameMode row.
        /// </summary>
        public static void SetContentsShortcut(UIButton button, ContentsType type, out string title, out int minLevel, out int minStage, UISprite sprite = null)
        {
            title = string.Empty;
            minLevel = 1;
            minStage = 0;
            if (button == null)
            {
                return;
            }
            ExtraGameMode extraGameMode = null;
            switch (type)
            {
                case ContentsType.Core:
                    // EventDelegate.Set replaces the button's onClick list with this single jump.
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("CoreSystem", null);
                    });
                    title = "UI.Lobby.Core";
                    minLevel = (int)GlobalValueTable.Get(10001).valueNum;
                    break;
                case ContentsType.Rune:
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("Rune", null);
                    });
                    title = "UI.Lobby.Rune";
                    minLevel = (int)GlobalValueTable.Get(10003).valueNum;
                    break;
                case ContentsType.Mission:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoMission";
                    }
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("Mission", null);
                    });
                    title = "Glossary.Common.Mission";
                    minLevel = 1;
                    break;
                case ContentsType.Store:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoStore";
                    }
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("Store", null);
                    });
                    title = "Glossary.Common.Shop";
                    minLevel = 1;
                    break;
                case ContentsType.ChaosForest:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoChaosForest";
                    }
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("ChaosForest", null);
                    });
                    title = "Mode.BookTitle.4";
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 5);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
                case ContentsType.Raid:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoRaid";
                    }
                    title = "Mode.BookTitle.1";
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        // Raid opens extra stage selection with Mode 2 passed as a scene
                        // parameter.
                        SceneBase.DoChangeScene("SelectExtraStage", new SceneParam
                        {
                            {
                                "Mode",
                                2
                            }
                        });
                    });
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 2);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
                case ContentsType.Ranking:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoRanking";
                    }
                    title = "Mode.BookTitle.8";
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("ArenaRank", null);
                    });
                    // Ranking and Arena share modeType 3; only gameModeSubType tells them apart,
                    // with 4 for Ranking and any other value for Arena.
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 3 && e.gameModeSubType == 4);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
                case ContentsType.Arena:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoPVP";
                    }
                    title = "Mode.BookTitle.2";
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("ArenaNormal", null);
                    });
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 3 && e.gameModeSubType != 4);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
                case ContentsType.DailyQuest:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoDailyQuest";
                    }
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("DailyQuest", null);
                    });
                    title = "Mode.BookTitle.5";
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 6);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
                case ContentsType.WarriorPerform:
                    if (sprite != null)
                    {
                        sprite.spriteName = "GoWarriorPerform";
                    }
                    EventDelegate.Set(button.onClick, delegate ()
                    {
                        SceneBase.DoChangeScene("WarriorPerform", null);
                    });
                    title = "Mode.BookTitle.7";
                    extraGameMode = ExtraGameMode.Find((ExtraGameMode e) => e.modeType == 8);
                    minLevel = extraGameMode.minLevel;
                    minStage = extraGameMode.clearStageID;
                    break;
            }
        }
    }
}
