/*
 * Fills one master list row: Awake caches the portrait, markers and five star sprites, SetMaster
 * sets the portrait atlas, deployment markers, collider and type icon, and SetAdditionalInfo adds
 * level, stars and shard progress. Clicking the row calls selectMaster, which MasterInfo turns
 * into a mode change.
 */
using Coma.Data;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
    public class MasterListItem : MonoBehaviour
    {
        int sid;

        UISprite portrait;
        GameObject selected;
        GameObject equiped;
        /// <summary>
        /// Five stars; Awake expects the "stars" child to have at least this many children.
        /// </summary>
        UISprite[] stars = new UISprite[5];

        void Awake()
        {
            portrait = transform.Find("portrait").GetComponent<UISprite>();
            selected = transform.Find("selected").gameObject;
            equiped = transform.Find("placed").gameObject;

            var t = transform.Find("stars");
            for (var i = 0; i < stars.Length; ++i)
            {
                stars[i] = t.GetChild(i).GetComponent<UISprite>();
            }
        }

        public void SetMaster(int sid, bool owned, bool used, bool enabled, string filename)
        {
            this.sid = sid;

            portrait.spriteName = filename.ToLower();
            if (owned)
            {
                // The ownership flag selects which atlas variant FindMasterAtlas returns for the
                // same sprite name.
                portrait.atlas = SBBUIUtil.FindMasterAtlas(portrait.spriteName, true);
            }
            else
            {
                portrait.atlas = SBBUIUtil.FindMasterAtlas(portrait.spriteName, false);
                selected.SetActive(false);  //미보유시에는 회색으로만 표시하고 선택 연출은 뺀다..
            }
            equiped.gameObject.SetActive(used);
            selected.gameObject.SetActive(used);
            
            GetComponent<BoxCollider>().enabled = enabled;

            var master = Master.Get(sid);
            if (master != null)
            {
                transform.SetChildSpriteName("type", string.Format("UI/Common/MasterType/{0}", ((MasterType)master.type).ToString().ToLower()), true);
            }
            else
            {
                transform.SetChildSpriteName("type", string.Empty, true);
            }

            SetAdditionalInfo(sid);
        }

        void SetAdditionalInfo(int sid)
        {
            var info = DataManager.Instance.FindMaster(sid);

            if (info == null)
            {
                ZENMETORTextUtil.localize(transform, "level", (string)null);
                for (var i = 0; i < stars.Length; i++)
                {
                    stars[i].spriteName = "star_off";
                }
            }
            else
            {
                ZENMETORTextUtil.localize(transform, "level", "Glossary.Common.Level", info.lv);
                for (var i = 0; i < stars.Length; ++i)
                {
                    stars[i].gameObject.SetActive(true);
                    // Stars light from the right end: grade 3 gives i 2, 3 and 4 on, i 0 and 1
                    // off.
                    if (i >= stars.Length - info.star_grade)
                    {
                        stars[i].spriteName = "star_on";
                    }
                    else
                    {
                        stars[i].spriteName = "star_off";
                    }
                }
            }


            var slider = transform.FindComponent<UISprite>("piece/Slider", true);
            // Grade 5 shows Max and a full bar instead of a shard count.
            if (info != null && info.star_grade == 5)
            {
                ZENMETORTextUtil.localize(transform, "piece/Label", "UI.Common.Max");
                slider.fillAmount = 1;
            }
            else
            {
                var parts = DataManager.Instance.masterParts.Find(e => e.sid == sid);
                var pieces = parts != null ? parts.amount : 0;
                var max = 0;
                if (info != null)
                {
                    // Owned masters need the shards of the next grade, e.g. grade 2 uses
                    // GradeExp.Get(3).needExp.
                    max = GradeExp.Get(info.star_grade + 1).needExp;
                }
                else
                {
                    var master = Master.Get(sid);
                    // Unowned masters need the sum of the first startGrade table entries, e.g.
                    // startGrade 2 sums table[0] and table[1].
                    for (var i = 0; i < master.startGrade; ++i)
                    {
                        max += GradeExp.table[i].needExp;
                    }
                }
                ZENMETORTextUtil.setText(transform, "piece/Label", string.Format("{0} / {1}", pieces, max));
                slider.fillAmount = (float) pieces / (float) max;
            }
        }

        public void OnClick()
        {
            Singleton<DataManager>.Instance.uiLogicManager.masterInfo.selectMaster(sid);
        }
    }
}
