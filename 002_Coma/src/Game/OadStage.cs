/*
 * Builds an attack-and-defence stage from the opponent's stored map data, applies per-area buffs
 * as characters are created, and ends the match with a win when a master dies and no bosses
 * remain. Start first fills each FieldActors group: the "nexus" group takes the opponent's account
 * level, and groups "area1" to "area3" take prefab, stars, group and level from the opponent's
 * placed cards and masters, while unused positions get an empty URI. RemoveUnusedWalls reads those
 * URIs, so it must run after InitOADSetting. When play begins, recovery actors are enabled if the
 * local player's data allows the healing area.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Coma.Data;
using Coma.Game.Event;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using DC = Coma.Data.DataConvert;

namespace Coma.Game
{
    /// <summary>
    /// 공방 스테이지.
    /// </summary>
    public class OadStage : Stage
    {
        /// <summary>
        /// 공방속성.
        /// </summary>
        [Caption("공방속성", "공방전과 관련된 속성.")]
        public OadAttributes oadAttributes;


        /// <summary>
        /// 스테이지 종류.
        /// </summary>
        public override Stage.Type type
        {
            get { return Stage.Type.Oad; }
        }

        /// <summary>
        /// 전투 설정.
        /// </summary>
        public OadStageConfig config
        {
            // The "as" cast yields null when the base config is not an OadStageConfig, and
            // OnCharacterCreated reads areaBuff from it without a check.
            get { return m_config as OadStageConfig; }
        }


        /// <summary>
        /// 시작.
        /// </summary>
        protected override void Start()
        {
            // Base stage start-up runs before the field groups are rewritten and before the wall
            // pass, which depends on the rewritten URIs.
            base.Start();

            // 스테이지 정보 생성.
            InitOADSetting();

            // 사용하지 않는 벽 삭제.
            RemoveUnusedWalls();

            // Registers the spawn handler once per Start.
            EventManager.Add<ActorSpawn>(OnActorSpawnEvent);
        }

        /// <summary>
        /// Rewrites the serialized FieldActors slots in place from the opponent's map, card list
        /// and visit account. Each slot is filled or cleared before any actor is spawned from it.
        /// </summary>
        private void InitOADSetting()
        {
            // Stored for UpdatePlay, which enables HealthRecovery actors on entering play only
            // when this flag is true.
            oadAttributes.useRecovery = Singleton<DataManager>.Instance.oad.myInfo.isAvailableHealingArea();

            // 공방 카드 위치 정보.
            AccountOadMap opponentMap = Singleton<DataManager>.Instance.oad.opponentInfo.getMap();
            DC_VISIT_ACCOUNT opponentAccount = Singleton<DataManager>.Instance.oad.opponentInfo.getVisitAccount();
            List<AccountOadCard> cardList = Singleton<DataManager>.Instance.oad.opponentInfo.getCardList();

            // Every FieldActors component on this object is one group, identified by its id
            // string.
            FieldActors[] actors = GetComponents<FieldActors>();
            if (actors != null)
            {
                for (int i = 0; i < actors.Length; i++)
                {
                    var actor = actors[i];

                    // Stays -1 for the nexus group and for any unlisted id, so those groups skip
                    // the per-position block below.
                    int areaID = -1;
                    switch(actor.id)
                    {
                        case "nexus":
                            for(int elementIdx = 0; elementIdx < actor.elements.Length; ++elementIdx)
                            {
                                var element = actor.elements[elementIdx];
                                // Every element in the nexus group gets the opponent account's
                                // "lv" entry, cast to int, as its level.
                                element.level = (int)opponentAccount.accountInfo["lv"];
                            }
                            break;
                        // Group names map to zero-based area ids in the opponent map: "area1" is
                        // 0, "area2" is 1, "area3" is 2.
                        case "area1": areaID = 0; break;
                        case "area2": areaID = 1; break;
                        case "area3": areaID = 2; break;
                    }

                    if(areaID >= 0)
                    {
                        // The element index j is matched against the server's positionIndex, so
                        // element order in the component must follow those indices. For example,
                        // the third element (j = 2) of "area2" takes the entry with areaId 1 and
                        // positionIndex 2.
                        for (int j = 0; j < actor.elements.Length; j++)
                        {
                            var element = actor.elements[j];

                            // (3) per area
                            AccountOadMapArea opc = opponentMap.areaList.Find(e => e.areaId == areaID);
                            // Stays null when the area or the position is absent, which sends the
                            // slot to the branch that clears its URI.
                            AccountOadMapArea.PositionInfo positionInfo = null;
                            if (opc != null)
                            {
                                positionInfo = opc.positionInfoList.Find(e => e.positionIndex == j);
                            }

                            if (positionInfo != null)
                            {
                                // Only Monster, Tower and Master fill the slot; any other object
                                // type leaves the element as serialized.
                                OadMapObjectType type = (OadMapObjectType)positionInfo.objectType;
                                switch (type)
                                {
                                    case OadMapObjectType.Monster:
                                    case OadMapObjectType.Tower:
                                        {
                                            // The card table entry supplies the prefab, built as
                                            // "Assets/Resources/<unitPrefab>.prefab", plus the
                                            // star grade and the status id used as the element
                                            // group.
                                            OadCardTable oadCardInfo = OadCardTable.Get(positionInfo.objectID);

                                            element.actor.uri = string.Format("Assets/Resources/{0}.prefab", oadCardInfo.unitPrefab);
                                            element.stars = oadCardInfo.starGrade;

                                            element.group = oadCardInfo.statusID;

                                            // The level comes from the opponent's own card list,
                                            // matched by the same object id; if no card matches,
                                            // the error is logged and the element keeps its
                                            // serialized level.
                                            AccountOadCard card = cardList.Find(e => e.id == positionInfo.objectID);
                                            if (card == null)
                                            {
                                                Debug.LogError("Not found oad card in area " + positionInfo.objectID);
                                            }
                                            else
                                            {
                                                element.level = card.level;
                                            }
                                        }
                                        break;
                                    case OadMapObjectType.Master:
                                        {
                                            // Masters are looked up by sid in the visit account;
                                            // if none matches, the error is logged and the slot is
                                            // left unchanged.
                                            DC_CHAR masterInfo = opponentAccount.masters.Find(e => e.sid == positionInfo.objectID);
                                            if (masterInfo == null)
                                            {
                                                Debug.LogError(string.Format("Not found oad master in VisitAccountInfo sid = {0}", positionInfo.objectID));
                                            }
                                            else
                                            {
                                                element.stars = masterInfo.star_grade;
                                                element.level = masterInfo.lv;
                                                element.grade = Actor.Grade.Master;
                                                // The field id encodes the master's list position
                                                // plus 3: the second master (index 1) gets "OAD4".
                                                // OnCharacterCreated strips "OAD" to recover that
                                                // number as the slot index.
                                                element.fieldID = string.Format("OAD{0}", 3 + opponentAccount.masters.FindIndex(e => e.sid == positionInfo.objectID));
                                                element.actor.uri = string.Format("Assets/Resources/{0}.prefab", masterInfo.GetMaster().GetCostumePrefab());
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // An empty URI marks a slot with no placed object; a group whose
                                // every slot is empty is treated as unused by RemoveUnusedWalls.
                                element.actor.uri = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 캐릭터 생성.
        /// </summary>
        protected override void OnCharacterCreated(CharacterCreated data)
        {
            // A null result means the created character is not a master, which also drives the
            // buff choice below.
            Master master = data.character as Master;
            // Only masters whose field id contains "OAD", which InitOADSetting assigns to opponent
            // masters, get the opponent's account id and slot index.
            if (master != null && !String.IsNullOrEmpty(master.fieldID) && master.fieldID.Contains("OAD"))
            {
                // health_recovery에서 상대 HP 가져가기 위해 공격 타겟의 account_auid 값이 필요함.
                master.ownerAUID = Singleton<DataManager>.Instance.oad.opponentInfo.getVisitAccount().auid;
                // For "OAD4" the remainder "4" is parsed, giving slot index 4.
                master.slotIndex = master.fieldID.Replace("OAD", string.Empty).ToInt();
                master.SetSkillIcons();
            }

            // Area buffs are applied only after the base creation handling.
            base.OnCharacterCreated(data);

            // "그룹별 버프" 걸어주기.
            OadStageConfig.AreaBuff areaBuff = Array.Find(config.areaBuff, e => e.area.Equals(data.character.fieldInfo.groupID));
            // The buff row is chosen by matching the character's group id against each entry's
            // area; with no match no buff is applied.
            if (areaBuff != null)
            {
                // Stays 0 if the character is neither master, tower nor demon, or if the demon's
                // size is none of the three listed; the lookup below then runs for ID 0.
                int abilityID = 0;

                if (master != null)
                {
                    // 영웅.
                    abilityID = areaBuff.masterBuffID;
                }
                else if (data.character as Tower != null)
                {
                    // 타워.
                    abilityID = areaBuff.towerBuffID;
                }
                else if (data.character as Demon != null)
                {
                    // 몬스터.
                    Actor.Size size = data.character.objectAttributes.size;
                    // Monster buffs are picked by body size from the same area row.
                    switch (size)
                    {
                        case Actor.Size.Large:
                            abilityID = areaBuff.monsterLBuffID;
                            break;
                        case Actor.Size.Medium:
                            abilityID = areaBuff.monsterMBuffID;
                            break;
                        case Actor.Size.Small:
                            abilityID = areaBuff.monsterMBuffID;
                            break;
                    }
                }

                // If no ability group has this ID, the character gets no buff.
                ItemAbility abilityGroup = ItemAbility.Find(e => e.ID == abilityID);
                if (abilityGroup != null)
                {
                    // The ability values are collected at ratio 1, i.e. full strength, into a JSON
                    // object that is then applied to the character as a buff.
                    JObject abilityValues = new JObject();
                    abilityGroup.GetRatioAbilityValues(1f, ref abilityValues);
                    data.character.BuffAbility(abilityValues);
                }
            }
        }

        /// <summary>
        /// 사용하지 않는 벽 제거.
        /// </summary>
        private void RemoveUnusedWalls()
        {
            // Collects the ids of actor groups in which no slot has a prefab URI, then clears
            // every wall item tagged with one of those ids.
            List<string> fieldIDs = new List<string>();

            // 정보가 있는 FieldID 조사.
            FieldActors[] actors = GetComponents<FieldActors>();
            foreach (FieldActors actor in actors)
            {
                // Groups without an id are never recorded, so walls cannot be matched to them.
                if (!string.IsNullOrEmpty(actor.id))
                {
                    // Array.Find returns the first slot with a non-empty URI; null means every
                    // slot in the group was left empty.
                    FieldActors.Element element = Array.Find(actor.elements, e => !string.IsNullOrEmpty(e.actor.uri));
                    if (element == null)
                    {
                        fieldIDs.Add(actor.id);
                    }
                }
            }

            // 정보가 없는 FieldID는 벽을 제거한다.
            FieldItems[] items = GetComponents<FieldItems>();
            foreach (FieldItems item in items)
            {
                foreach (FieldItems.Element element in item.elements)
                {
                    // A wall whose field id names an empty group gets its URI cleared, the same
                    // way empty actor slots are.
                    if (!string.IsNullOrEmpty(element.fieldID) && fieldIDs.Contains(element.fieldID))
                    {
                        element.item.uri = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// 갱신.
        /// </summary>
        protected override void UpdatePlay(FsmStatus status)
        {
            base.UpdatePlay(status);

            switch(status.condition)
            {
                // Runs once, on entering the play state, after the base update has handled it.
                case FsmCondition.Enter:
                    // health_recovery 스킬 사용 샹태로 만들어 준다.
                    if (oadAttributes.useRecovery)
                    {
                        // Only actors of type HealthRecovery are collected, so the typed foreach
                        // below cannot meet another type.
                        List<Actor> actors = field.actors.FindAll(e => e is HealthRecovery);
                        foreach (HealthRecovery actor in actors)
                        {
                            actor.SetUsable(true);
                        }
                    }
                    break;
            }
        }


        // ------------------------------
        // Event
        // ------------------------------

        private void OnActorSpawnEvent(ActorSpawn data)
        {
            Character character = data.actor.instance;
            if (character != null && character.camp == Actor.Camp.Enemies)
            {
            }
        }

        /// <summary>
        /// 캐릭터 죽음.
        /// </summary>
        protected override void OnActorDeadEvent(ActorDead data)
        {
            // Base death handling runs first; the win check follows it.
            base.OnActorDeadEvent(data);

            // Deaths outside the play state never end the match here.
            if (fsm != null && fsm.IsState(State.Play))
            {
                // 결과.
                Character target = (Character)data.target.instance;
                // A win needs a master-grade victim and an empty, non-null boss list on the field.
                if (target != null && target.grade == Actor.Grade.Master)
                {
                    if (field != null && field.bosses != null && field.bosses.Count == 0)
                    {
                        // The killer and the victim are passed with the win result, the killer
                        // taken from the event sender.
                        DoFinish(UIStageResult.Win, new Character[] { (Character)data.sender, (Character)data.target });
                    }
                }
            }
        }


        // ------------------------------
        // class Attributes
        // ------------------------------
        #region class Attributes

        /// <summary>
        /// 공방속성 클래스.
        /// </summary>
        [Serializable]
        public class OadAttributes
        {
            /// <summary>
            /// OAD 회복의 성소를 사용할 지 값.
            /// </summary>
            [Caption("회복의 성소 사용", "회복의 성소를 사용할 것인지 결정한다.\n\ntrue: 사용.\nfalse: 사용안함.")]
            public bool useRecovery = new bool();
        }

        #endregion        
    }
} // Coma.Game
