/*
 * Shows acquired rewards one at a time as an animated popup: an event arrives, reward entries are
 * turned into display records, and each record is played in turn by coroutines. OnItemAcquireOpen
 * picks one of three builders, which convert server rewards, mission rewards or drop items into a
 * list of ItemAcquireData. ShowReward opens the popup, resets it and starts StartItemAcquire. That
 * coroutine can play a gacha intro first, then runs ProcessMaster and ProcessItem for each record.
 * The display list, the spawned LobbyMaster and the close flag are shared between these steps.
 * Close restores the scene's ambient light and clears everything for the next use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using CommonDataClass;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Coma.OutGame {
    public class ItemAcquirePopup : PopupBase {
        [Serializable]
        public struct Attributes {
            /// <summary>
            /// Ambient light colour applied to RenderSettings while the popup is shown; Close puts
            /// back SceneBase.ambient.
            /// </summary>
            public Color ambient;
            public UILabel touch;
            public UILabel name;
            public Transform stars;
            public GameObject window;
            public UILabel description;
        }
        [Serializable]
        public struct GachaAttributes {
            public GameObject prefab;
            /// <summary>
            /// Seconds the gacha intro stays visible before PlayGacha hides it and items start.
            /// </summary>
            public float     gachaDuration;
        }
        [Serializable]
        public struct ItemAttributes {
            public Transform     root;
            public GameObject    prefab;
            /// <summary>
            /// Effect spawned under the item when its grade is below ItemGradeType.Rare; rareItem
            /// is used at Rare or above.
            /// </summary>
            public GameObject    normalItem;
            public GameObject    rareItem;
            /// <summary>
            /// Holds one child per reward position; ProcessItem moves each item into child
            /// data.index, so there must be at least as many children as displayed items when more
            /// than one is shown.
            /// </summary>
            public Transform     slots;
            public AnimationCurve scale;
            /// <summary>
            /// Seconds for the 3-to-1 scale-in; the alpha fade runs alongside it for alphaDuration.
            /// </summary>
            public float          scaleDuration;
            public AnimationCurve alpha;
            /// <summary>
            /// Also reused as the length of each half of the rotation that flips an item into
            /// character parts.
            /// </summary>
            public float          alphaDuration;
            /// <summary>
            /// Seconds an item stays centred before it moves to its slot or the next one starts.
            /// </summary>
            public float          remainDuration;
            public AnimationCurve move;
            public float          moveDuration;
        }
        [Serializable]
        public struct MasterAttributes {
            public GameObject  root;
            public GameObject  bg;
            public Transform    spawnNode;
            public GameObject   effectNode;
            public AnimationCurve scale;
            /// <summary>
            /// Seconds the character model takes to grow from zero before Select is called on it.
            /// </summary>
            public float          scaleDuration;
            /// <summary>
            /// Seconds the character stays on screen after Select before the item step begins.
            /// </summary>
            public float          remainDuration;
        }
        public enum Type {
            Normal,
            /// <summary>
            /// Gacha plays the gachaAttributes prefab before the items; only
            /// ShowRewardPopupTypeAndDropItem can pass this value.
            /// </summary>
            Gacha,
        }

        public Attributes       attributes;
        public GachaAttributes  gachaAttributes;
        public MasterAttributes masterAttributes;
        public ItemAttributes   itemAttributes;

        /// <summary>
        /// Gacha intro instance; PlayGacha deactivates it at the end but does not destroy it.
        /// </summary>
        GameObject            gacha;
        /// <summary>
        /// Character model spawned for a high-grade character reward; it is destroyed between
        /// records and by removeAllChildren.
        /// </summary>
        LobbyMaster           master;

        /// <summary>
        /// Records being played; set by ShowReward after Reset, which clears it to null.
        /// </summary>
        List<ItemAcquireData> itemAcquireDataList;

        public ItemAcquirePopup() {
        }
        /// <summary>
        /// Subscribing here makes the ItemAcquire_Open event the only way this popup is filled and
        /// shown.
        /// </summary>
        public override void Initialize(bool isAdditiveUI) {
            base.Initialize(isAdditiveUI);

            EventManager.Add<UILogicEvent.ItemAcquire_Open>(OnItemAcquireOpen);
        }
        /// <summary>
        /// Puts the popup back to a blank, non-closable state; runs on every open and on Close.
        /// </summary>
        void Reset() {
            isPossibleToClose = false;
            itemAcquireDataList = null;
            masterAttributes.root.SetActive(false);
            attributes.stars.SetActive(false);
            attributes.touch.gameObject.SetActive(false);
            attributes.name.gameObject.SetActive(false);
            attributes.touch.gameObject.SetActive(false);
            ShowDescripton(false);
            removeAllChildren();
        }
        /// <summary>
        /// すべての子オブジェクトを削除する
        /// </summary>
        void removeAllChildren() {
            if ( null != master ) {
                DestroyImmediate(master.gameObject);
            }

            masterAttributes.effectNode.transform.RemoveAllChild();
            masterAttributes.spawnNode.RemoveAllChild();
            itemAttributes.root.RemoveAllChild();

            for ( int i = 0; i < itemAttributes.slots.childCount; ++i ) {
                itemAttributes.slots.GetChild(i).RemoveAllChild();
            }
        }
        /// <summary>
        /// Ambient light is switched after the base Show so the popup's colour replaces the scene's
        /// while it is visible.
        /// </summary>
        public override void Show(Callback callback = null) {
            base.Show(callback);

            RenderSettings.ambientLight = attributes.ambient;
        }
        /// <summary>
        /// Order matters: the light is restored first, then the base close and Reset tear down the
        /// content, and only then are the new-item counters rechecked and listeners told that the
        /// modal closed.
        /// </summary>
        public override void Close() {
            RenderSettings.ambientLight = SceneBase.ambient;

            base.Close();
            Reset();

            DataManager.Instance.CheckNewCntInfo();

            EventManager.Send(new ModalPopUpClosed(ModalPopUpType.ItemAcquire));
        }
        /// <summary>
        /// An empty or null list goes straight to Close, so no ModalPopUpOpened is sent but
        /// ModalPopUpClosed still is.
        /// </summary>
        void ShowReward(Type type, List<ItemAcquireData> list, Callback callback = null) {
            if ( null == list || 0 == list.Count ) {
                Close();
                return;
            }

            EventManager.Send( new ModalPopUpOpened( ModalPopUpType.ItemAcquire ) );
            Show(callback);
            // Reset runs after Show and sets itemAcquireDataList to null, so the list must be
            // stored after this call or PlayItem would find nothing to play.
            Reset();

            itemAcquireDataList = list;
            transform.ReplayTweeners();
            StartCoroutine( StartItemAcquire(type) );
        }
        /// <summary>
        /// Runs the gacha intro to completion before the first item when type is Gacha; Normal goes
        /// straight to the items.
        /// </summary>
        IEnumerator StartItemAcquire(Type type) {
            if (type == Type.Gacha) {
                yield return StartCoroutine(PlayGacha());
            }
            yield return StartCoroutine(PlayItem());
        }
        IEnumerator PlayGacha() {
            // Spawned as a child of the popup itself, at unit scale and centred.
            gacha = NGUITools.AddChild(gameObject, gachaAttributes.prefab);
            gacha.transform.localScale    = Vector3.one;
            gacha.transform.localPosition = Vector3.zero;

            yield return new WaitForSeconds(gachaAttributes.gachaDuration);

            gacha.SetActive(false);
         }
        /// <summary>
        /// Plays records strictly one after another, the character step then the item step for
        /// each, and only afterwards shows the touch prompt and allows closing.
        /// </summary>
        IEnumerator PlayItem() {
            if ( null != itemAcquireDataList ) {
                // At most ten records are played: with 14 records only indexes 0 to 9 are shown
                // and the rest are never displayed.
                int n = Math.Min(10, itemAcquireDataList.Count);
                for ( int i = 0; i < n; ++i ) {
                    // Title and description are hidden before each record so text from the
                    // previous one does not linger while the next animates in.
                    attributes.name.gameObject.SetActive(false);
                    ShowDescripton(false);

                    ItemAcquireData data = itemAcquireDataList[i];
                    yield return StartCoroutine(ProcessMaster(data));
                    yield return StartCoroutine(ProcessItem(data));
                }

                attributes.touch.gameObject.SetActive(true);
                isPossibleToClose = true;
            }
        }
        /// <summary>
        /// Only ITEM rewards whose ItemTable type is 7 and whose itemParam01 names a Master get
        /// this step; any other record returns at once and goes straight to ProcessItem.
        /// </summary>
        IEnumerator ProcessMaster(ItemAcquireData data) {
            masterAttributes.spawnNode.RemoveAllChild();

            // Records built from RewardTableData never have type ITEM, because that converter
            // returns null for ITEM, so only drop items can reach the checks below.
            if ( data.rewardData.resourceType != GameResourceType.ITEM ) yield break;
            ItemTable item = ItemTable.Get(data.rewardData.resourceNum);
            if ( null == item ) yield break;
            if ( item.type != 7 ) yield break;
            // This local Master shadows the field of the same name; the field is reached as
            // this.master from here on.
            Master master = Master.Get(item.itemParam01);
            if ( null == master ) yield break;

            SetTitle(master.name);
            setStars( master.startGrade );

            // Only characters with startGrade 3 or more get the background and 3D model; lower
            // grades only set the title and stars here.
            bool isHighGrade = master.startGrade >= 3;
            if ( isHighGrade ) {
	            GameObject obj = NGUITools.AddChild( masterAttributes.effectNode, masterAttributes.bg );
	            obj.transform.localScale = Vector3.one;
	            obj.transform.position   = Vector3.zero;
	            obj.transform.ReplayTweeners();

	            GameObject prefab = ResourceManager.LoadPrefab(master.GetCostumePrefab(true));
	            if ( null == prefab ) yield break;
	            obj = Instantiate(prefab) as GameObject;
	            if ( null == obj ) yield break;

	            obj.transform.parent   = masterAttributes.spawnNode;
	            obj.transform.position = masterAttributes.spawnNode.position;
	            obj.transform.rotation = masterAttributes.spawnNode.rotation;

	            this.master = obj.GetComponent<LobbyMaster>();
	            if ( null == this.master ) yield break;
	            // The spawned model is configured from the table ID and its shadow hidden, since
	            // it is displayed over UI.
	            this.master.SetMaster( 0, master.ID, 0 );
	            this.master.SetShadowVisible(false);

	            // Moved onto the spawn node's layer so the camera that draws the spawn node also
	            // draws the model.
	            obj.ChangeLayer(masterAttributes.spawnNode.gameObject.layer);

	            masterAttributes.root.SetActive(true);
	            // Tweens to the prefab's own scale starting from zero, so the model grows in from
	            // nothing over scaleDuration.
	            TweenScale scale = TweenScale.Begin(obj, masterAttributes.scaleDuration, obj.transform.localScale);
	            scale.from = Vector3.zero;
	            scale.animationCurve = masterAttributes.scale;

	            yield return new WaitForSeconds(masterAttributes.scaleDuration);
	            this.master.Select();

	            yield return new WaitForSeconds(masterAttributes.remainDuration); 
            }
			// A positive commonCharParts means the character was already in lastOwnedMasters when
			// the record was built, so the already-owned notice is shown.
			if(data.commonCharParts > 0)
			{
				ShowDescripton(true, "UI.Common.AlreayHaveMaster");
			}
            // The model and background are removed before the item step, so the item is shown on
            // its own.
            if ( null != this.master ) {
                DestroyImmediate(this.master.gameObject);
            }
            masterAttributes.effectNode.transform.RemoveAllChild();
            masterAttributes.root.SetActive(false);
        }
        /// <summary>
        /// Displays one reward: it fades and shrinks in at the centre, waits, moves to its slot
        /// when several rewards are shown, and flips into character parts when commonCharParts is
        /// positive.
        /// </summary>
        IEnumerator ProcessItem(ItemAcquireData data) {
            // Only the previous single-reward display is cleared here; with several rewards each
            // earlier one has already been moved into a slot, so it stays.
            itemAttributes.root.RemoveAllChild();

            GameObject obj = NGUITools.AddChild( itemAttributes.root.gameObject, itemAttributes.prefab );
            // Starts at zero scale so nothing is visible until the tweens below begin.
            obj.transform.localScale    = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.position      = itemAttributes.root.position;

            RewardSlot rewardSlot = obj.GetComponent<RewardSlot>();
            rewardSlot.SetReward(data.rewardData);

            TweenAlpha alpha = TweenAlpha.Begin( obj, itemAttributes.alphaDuration, 1.0f );
            alpha.from = 0.0f;
            alpha.animationCurve = itemAttributes.alpha;

            TweenScale scale = TweenScale.Begin(obj, itemAttributes.scaleDuration, Vector3.one);
            // Scale runs from 3 down to 1 with the curve while alpha runs from 0 to 1, so the
            // reward drops in from large to normal as it fades in.
            scale.from = new Vector3(3.0f, 3.0f);
            scale.animationCurve = itemAttributes.scale;

            GameObject effect;
            if(data.grade >= (int)ItemGradeType.Rare)
            {
            	effect = NGUITools.AddChild(itemAttributes.root.gameObject, itemAttributes.rareItem);
            }
            else
            {
            	effect = NGUITools.AddChild(itemAttributes.root.gameObject, itemAttributes.normalItem);
            }
            effect.transform.localScale    = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.ReplayTweeners();

            // Limited-time charge rewards pass days as a format argument to the localized name.
            if (data.rewardData.resourceType == GameResourceType.FIXED_CHARGE_LIMIT_TIME) {
                SetTitle(data.name, data.days);
            } else {
                SetTitle(data.name);
            }
            // For rewards with no star data starCurrent is 0, and setStars then hides the star
            // row.
            setStars( data.starCurrent, data.starMax );

            yield return new WaitForSeconds(itemAttributes.remainDuration);

            // With a single reward it stays centred; otherwise it is reparented keeping its world
            // position, then tweened to local zero so it slides into slot data.index.
            if ( itemAcquireDataList.Count > 1 ) {
                Transform parent = itemAttributes.slots.GetChild(data.index);
                obj.transform.SetParent(parent, true);

                TweenPosition move = TweenPosition.Begin(obj, itemAttributes.moveDuration, Vector3.zero);
                move.animationCurve = itemAttributes.move;
                yield return new WaitForSeconds(itemAttributes.moveDuration);
            }
            // Turns edge-on at 90 degrees, swaps the slot's content to COMMON_CHAR_PARTS with that
            // amount while it is not facing the viewer, then turns back, each half lasting
            // alphaDuration.
            if(data.commonCharParts > 0)
            {
            	TweenRotation.Begin(obj, itemAttributes.alphaDuration, Quaternion.Euler(new Vector3(0.0f, 90.0f)));
            	yield return new WaitForSeconds(itemAttributes.alphaDuration);
            	rewardSlot.SetReward(GameResourceType.COMMON_CHAR_PARTS, data.commonCharParts, 1);
            	TweenRotation.Begin(obj, itemAttributes.alphaDuration, Quaternion.Euler(new Vector3(0.0f, 0.0f)));
            	yield return new WaitForSeconds(itemAttributes.alphaDuration);
            }
        }
        /// <summary>
        /// The description window is shown or hidden as a whole; text is only localized when shown,
        /// so textKey may be null when hiding.
        /// </summary>
        void ShowDescripton(bool visible, string textKey = null) {
            attributes.window.SetActive(visible);
            if ( visible ) {
                attributes.description.localize(textKey);
            }
        }
        void SetTitle(string name, params object[] arguments) {
            attributes.name.gameObject.SetActive(true);
            attributes.name.localize(name, arguments);
        }
        /// <summary>
        /// Example with grade 3, endGrade 5 and six children: children 0 to 2 get star_on, 3 and 4
        /// get star_off, and 5 is hidden. A grade of 0 hides the whole star row.
        /// </summary>
        void setStars( int grade, int endGrade = 5 ) {
            Transform stars = attributes.stars;
            stars.SetActive(0 != grade);
            for ( int i = 0; i < stars.childCount; ++i ) {
                if ( i < endGrade ) {
                    stars.GetChild(i).SetActive(true);
                    if ( grade > i ) {
                        stars.GetChild(i).SetSpriteName("star_on");
                    } else {
                        stars.GetChild(i).SetSpriteName("star_off");
                    }
                } else {
                    stars.GetChild(i).SetActive(false);
                }
            }
        }

        /// <summary>
        /// Goes through CloseIfPossible, so clicks only close once isPossibleToClose has been set
        /// at the end of PlayItem.
        /// </summary>
        public void OnClick() {
            CloseIfPossible();
        }

        /// <summary>
        /// Each data type uses different fields of the event; a type not listed is only logged and
        /// nothing is shown.
        /// </summary>
        void OnItemAcquireOpen(UILogicEvent.ItemAcquire_Open e) {
            if ( e.dataType == ItemAcquire_Open.DataType.ResourceAndDropItem ) {
                ShowRewardResourceAndDropItem( e.reward, e.reward_drop_item );
            } else if ( e.dataType == ItemAcquire_Open.DataType.Mission ) {
                ShowRewardMission( e.missionID, e.reward_drop_item );
            } else if ( e.dataType == ItemAcquire_Open.DataType.PopupTypeAndDropItem ) {
                ShowRewardPopupTypeAndDropItem( e.popupType, e.reward_drop_item );
            } else {
                Debug.LogError( "Coma.OutGame.ItemAcquirePopup::OnItemAcquireOpen()" + "\n" + "type error : " + e.dataType + "\n" );
            }
        }
        /// <summary>
        /// Server rewards come first, then drop items, in one list. index only advances for entries
        /// that convert, so slots stay contiguous; for example rewards [GAME_MONEY, OAD_ITEM] and
        /// one drop item give OAD_ITEM index 0 and the drop index 1, because GAME_MONEY converts to
        /// null.
        /// </summary>
        void ShowRewardResourceAndDropItem( List<RewardData> reward, List<RewardDropItem> reward_drop_item, Callback callback = null ) {
            // process for ItemAcquirePopup.
            List<ItemAcquireData> listForItemAcquirePopup = new List<ItemAcquireData>();
            int index = 0;
            // add reward( SERVER RESPONSE )
            if ( reward != null && reward.Count > 0 ) {
                for ( int i = 0, i_max = reward.Count; i < i_max; ++i ) {
                    // Server entries are turned into RewardTableData so they share the converter
                    // used for mission rewards, with the server's item amount passed as count.
                    RewardTableData rewardTableData = new RewardTableData((int)reward[i].resourceType, reward[i].resourceNum);
                    ItemAcquireData itemProcessData = convertToItemProcessData(index, rewardTableData, reward[i].itemAmount);
                    if (itemProcessData != null) {
                        listForItemAcquirePopup.Add(itemProcessData);
                        index++;
                    }
                }
            }
            // add reward_drop_item( SERVER RESPONSE )
            if ( reward_drop_item != null && reward_drop_item.Count > 0 ) {
                for ( int i = 0, i_max = reward_drop_item.Count; i < i_max; ++i ) {
                    ItemAcquireData itemProcessData = convertToItemProcessData( index, reward_drop_item[i] );
                    if ( itemProcessData != null ) {
                        listForItemAcquirePopup.Add( itemProcessData );
                        index++;
                    }
                }
            }

            ShowReward( Type.Normal, listForItemAcquirePopup, callback );
        }
        /// <summary>
        /// Mission rewards come from the master data for the mission's rewardID, each with the
        /// default count of 1; an unknown mission ID leaves only the drop items.
        /// </summary>
        void ShowRewardMission( int missionID, List<RewardDropItem> reward_drop_item, Callback callback = null ) {
            // process for ItemAcquirePopup.
            List<ItemAcquireData> listForItemAcquirePopup = new List<ItemAcquireData>();
            int index = 0;
            // add reward ( MASTER DATA )
            MissionTable mission = MissionTable.Get( missionID );
            if ( mission != null ) {
                RewardTableData[] rewardTableDataArray = SBBUIUtil.getRewardTableDataArray(mission.rewardID);
                for ( int i = 0; i < rewardTableDataArray.Length; i++ ) {
                    ItemAcquireData itemProcessData = convertToItemProcessData( index, rewardTableDataArray[i] );
                    if ( itemProcessData != null ) {
                        listForItemAcquirePopup.Add( itemProcessData );
                        index++;
                    }
                }
            }
            // add reward_drop_item ( SERVER RESPONSE )
            if ( reward_drop_item != null && reward_drop_item.Count > 0 ) {
                for ( int i = 0; i < reward_drop_item.Count; i++ ) {
                    ItemAcquireData itemProcessData = convertToItemProcessData( index, reward_drop_item[i] );
                    if ( itemProcessData != null ) {
                        listForItemAcquirePopup.Add( itemProcessData );
                        index++;
                    }
                }
            }

            ShowReward( Type.Normal, listForItemAcquirePopup, callback );
        }
        /// <summary>
        /// Shows only drop items; the caller's type decides whether the gacha intro plays first.
        /// </summary>
        void ShowRewardPopupTypeAndDropItem( Type type, List<RewardDropItem> reward_drop_item, Callback callback = null ) {
            // process for ItemAcquirePopup.
            List<ItemAcquireData> listForItemAcquirePopup = new List<ItemAcquireData>();
            int index = 0;
            // add reward_drop_item ( SERVER RESPONSE )
            if ( reward_drop_item != null && reward_drop_item.Count > 0 ) {
                for ( int i = 0; i < reward_drop_item.Count; i++ ) {
                    ItemAcquireData itemProcessData = convertToItemProcessData( index, reward_drop_item[i] );
                    if ( itemProcessData != null ) {
                        listForItemAcquirePopup.Add( itemProcessData );
                        index++;
                    }
                }
            }

            ShowReward( type, listForItemAcquirePopup, callback );
        }

        /// <summary>
        /// One display record. index is its slot position and stays -1 unless a converter sets it;
        /// starCurrent and starMax are only set for type 9 items, commonCharParts only for an
        /// already-owned character, days only for limited-time charges.
        /// </summary>
        class ItemAcquireData {
            public RewardData rewardData;
            public string    name;
            public int       grade;
            public int       starCurrent;
            public int       starMax;
            public int       commonCharParts;
            public int       days;
            public int       index = -1;
        }
        /// <summary>
        /// Returns null for a missing entry or an unknown item_sid, and the callers then skip it
        /// without using an index.
        /// </summary>
        ItemAcquireData convertToItemProcessData( int index, RewardDropItem rewardDropItem ) {
            if ( null == rewardDropItem ) {
                return null;
            }
            ItemTable itemTable = ItemTable.Get( rewardDropItem.item_sid );
            if ( null == itemTable ) {
                return null;
            }

            ItemAcquireData data    = new ItemAcquireData();
            data.index       = index;
            data.grade       = itemTable.grade;
            data.name        = itemTable.itemName;
            data.rewardData          = new RewardData();
            data.rewardData.resourceType = GameResourceType.ITEM;
            data.rewardData.resourceNum  = rewardDropItem.item_sid;
            data.rewardData.itemAmount   = rewardDropItem.item_amt;

            // Type 9 items take their star range from the Core table row named by itemParam01.
            if ( itemTable.type == 9 ) {
                Core core = Core.Get(itemTable.itemParam01);
                if ( core != null ) {
                    data.starCurrent = core.startGrade;
                    data.starMax     = core.endGrade;
                }
            } else if ( itemTable.type == 7 ) {
                if(DataManager.Instance.GetTutorialStep() == TutorialStep.End)
                {
                    Master master = Master.Get(itemTable.itemParam01);
                    if(master != null)
                    {
                        if(DataManager.Instance.lastOwnedMasters.Exists(x => x == master.ID))
                        {
                           // The ticket amount is read from consecutive global values, one per
                           // starting grade, so a grade 3 character reads
                           // COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR1 + 2. A missing row leaves
                           // commonCharParts at zero and no ticket flip happens.
                           int gvID =(int)GlobalValueType.COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR1 + master.startGrade -1;
                           GlobalValueTable gvTable =  GlobalValueTable.Get(gvID);
                           if(gvTable != null)
                           {
                             data.commonCharParts = (int)gvTable.valueNum;
                           }
                        }
                        else
                        {
                            DataManager.Instance.lastOwnedMasters.Add(master.ID);
                        }
                    }
                }
            }

            return data;
        }
        /// <summary>
        /// GAME_MONEY, ITEM and NONE rewards fall through with data still null, so they are never
        /// displayed through this path.
        /// </summary>
        ItemAcquireData convertToItemProcessData( int index, RewardTableData rewardTableData, int count = 1 ) {
            ItemAcquireData data = null;
            switch (rewardTableData.type) {
                case (int)GameResourceType.GAME_MONEY:
                case (int)GameResourceType.ITEM:
                case (int)GameResourceType.NONE:
                    break;
                case (int)GameResourceType.OAD_MONSTERTOWER:{
                        // Monster tower cards are the only case here that sets grade, from
                        // starGrade, which decides between the rare and normal effect; the other
                        // cases keep grade 0.
                        OadCardTable record = OadCardTable.Get(rewardTableData.num);
                        if ( record != null ) {
                            data = new ItemAcquireData();
                            data.index       = index;
                            data.grade       = record.starGrade;
                            data.name        = record.unitCardName;
                            data.rewardData          = new RewardData();
                            data.rewardData.resourceType = GameResourceType.OAD_MONSTERTOWER;
                            data.rewardData.resourceNum  = rewardTableData.num;
                            data.rewardData.itemAmount   = count;
                        }
                    }
                    break;
                case (int)GameResourceType.OAD_ITEM:{
                        OadItem record = OadItem.Get(rewardTableData.num);
                        if ( record != null ) {
                            data = new ItemAcquireData();
                            data.index       = index;
                            data.name        = record.name;
                            data.rewardData          = new RewardData();
                            data.rewardData.resourceType = GameResourceType.OAD_ITEM;
                            data.rewardData.resourceNum  = rewardTableData.num;
                            data.rewardData.itemAmount   = count;
                        }
                    }
                    break;
                case (int)GameResourceType.OAD_MAPSKIN:{
                        OadMapTable record = OadMapTable.Get(rewardTableData.num);
                        if ( record != null ) {
                            data = new ItemAcquireData();
                            data.index       = index;
                            data.name        = record.name;
                            data.rewardData          = new RewardData();
                            data.rewardData.resourceType = GameResourceType.OAD_MAPSKIN;
                            data.rewardData.resourceNum  = rewardTableData.num;
                            data.rewardData.itemAmount   = count;
                        }
                    }
                    break;
                // Looked up in RewardUITable by resource type rather than by num, so all rewards
                // of this type share one name; the day count comes from the FixedCharge row for
                // num.
                case (int)GameResourceType.FIXED_CHARGE_LIMIT_TIME: {
                        RewardUITable rewardUITable = RewardUITable.Get(rewardTableData.type);
                        if ( rewardUITable != null ) {
                            data = new ItemAcquireData();
                            data.index       = index;
                            data.name        = rewardUITable.rewardName;
                            data.rewardData          = new RewardData();
                            data.rewardData.resourceType = (GameResourceType)rewardTableData.type;
                            data.rewardData.resourceNum  = rewardTableData.num;
                            data.rewardData.itemAmount   = count;

                            FixedCharge fixedCharge = FixedCharge.Get(rewardTableData.num);
                            if ( fixedCharge != null ) {
                                data.days = fixedCharge.useDay;
                            }
                        }
                    }
                    break;
                // Any other resource type is displayed only if RewardUITable has a row for that
                // type; otherwise the reward is dropped.
                default: {
                        RewardUITable rewardUITable = RewardUITable.Get(rewardTableData.type);
                        if ( rewardUITable != null ) {
                            data = new ItemAcquireData();
                            data.index       = index;
                            data.name        = rewardUITable.rewardName;
                            data.rewardData          = new RewardData();
                            data.rewardData.resourceType = (GameResourceType)rewardTableData.type;
                            data.rewardData.resourceNum  = rewardTableData.num;
                            data.rewardData.itemAmount   = count;
                        }
                    }
                    break;
            }
            return data;
        }
    }
}
