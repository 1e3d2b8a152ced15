/*
 * Sets up a training stage around one chosen master. Awake picks masterSID before the base Awake:
 * from the scene's received parameters when present, or offline by matching the name of the first
 * FieldMasters actor against Master data. PrepareMasters then builds the master's character data
 * at fixed level and stars and points the first field master slot at the master's costume prefab.
 * It also registers the account and master with the GameManager.
 */
using UnityEngine;
using System;

using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Network;
using Coma.Utility;

namespace Coma.Game
{
    public class TrainingStage : Stage
    {
        [NonSerialized]
        public int masterSID;

        public override Stage.Type type {
            get { return Stage.Type.Training; }
        }

        protected override void Awake()
        {
            // Received parameters without a MasterSID entry set it to 0, which makes
            // PrepareMasters do nothing.
            if (SceneBase.recvParam != null) {
                if (SceneBase.recvParam.Contains("MasterSID")) {
                    masterSID = SceneBase.recvParam.Get<int>("MasterSID");
                }
                else {
                    masterSID = 0;
                }
            }
            else if (NetworkManager.Instance.HasFlag(NetworkManager.Flag.Offline)) {
                FieldMasters o = GetComponent<FieldMasters>();
                if (o != null) {
                    // Matches without regard to case, taking the first master whose name contains
                    // the field actor's name.
                    Data.Master m = Data.Master.Find(e => e.name.ToLower().Contains(o.elements[0].actor.name.ToLower()));
                    if (m != null) {
                        masterSID = m.ID;
                    }
                    else {
                        masterSID = 1;
                    }
                }
            }

            base.Awake();
        }

        protected override void PrepareMasters()
        {
            if (masterSID != 0)
            {
                FieldMasters o = GetComponent<FieldMasters>();
                if (o != null && o.elements.Length > 0)
                {
                    Data.Master m_Master = Data.Master.Get(masterSID);

                    DC_CHAR m_DC_Master = DataManager.Instance.FindMaster(masterSID);
                    if (m_DC_Master == null)
                    {
                        // A master the account does not own gets fresh character data holding only
                        // its ID and the account as owner.
                        m_DC_Master = new DC_CHAR();
                        m_DC_Master.sid = m_Master.ID;
                        m_DC_Master.owner_uid = DataManager.Instance.accountInfo.uid;
                    }
                    else
                    {
                        m_DC_Master = JObject.Parse(JsonUtil.ToJsonString(m_DC_Master)).ToObject<DC_CHAR>(); // 훈련장은 레벨, 성급을 강제로 고정하는 기능이 있으므로 복제해서 진행
                    }
                    m_DC_Master.lv = 1;         // 훈련장은 레벨 1
                    m_DC_Master.star_grade = 5; // 성급은 5성

                    // The first field master slot is rewritten to spawn this master's costume
                    // prefab, with the same level and stars as the data above.
                    o.elements[0].actor.uri = string.Format("Assets/Resources/{0}.prefab", m_Master.GetCostumePrefab());
                    o.elements[0].ownerAUID = DataManager.Instance.accountInfo.uid;
                    o.elements[0].level = 1;
                    o.elements[0].stars = 5;

                    // Slot 0 gets the account with its equipped core and runes, then the prepared
                    // master data.
                    GameManager.Instance.SetAccount(0, DataManager.Instance.accountInfo, DataManager.Instance.cores.Find(e => e.sid == DataManager.Instance.accountInfo.equip_core), DataManager.Instance.runes, null);
                    GameManager.Instance.SetMaster(0, m_DC_Master, DataManager.Instance.items, DataManager.Instance.accountInfo.uid);
                }
            }
        }
    }
}
