/*
 * Shows one arena lobby slot: it keeps the master ID, level and grade being displayed and writes
 * them into the portrait, name, level label, grade stars and change button. Clear sets the master
 * ID to 0, which the lobby treats as an empty slot.
 */
using UnityEngine;
using Coma;
using Coma.Data;
using Coma.Utility;

namespace Coma.OutGame {
    public class ArenaReadySlot : MonoBehaviour {
        /// <summary>
        /// Groups the slot's widgets so they can be assigned together in the inspector as one
        /// serialized field.
        /// </summary>
        [System.Serializable]
        public struct Controls {
            public UISprite portrait;
            public Coma.UI.Component.SBBUILocalize name;
            public UILabel level;
            public GradeStars grade;
            public UIButton change;
        }

        public Controls ctrl;

        public int MasterSID                                      { get; private set; }
        public int MasterLevel                                    { get; private set; }
        public int MasterGrade                                    { get; private set; }

        void Awake() {
        }

        void Start() {
        }

        /// <summary>
        /// Hides the grade stars and the change button as well; modes that let the player swap
        /// masters show the button again.
        /// </summary>
        public void Clear() {
            MasterSID = 0;
            MasterLevel = 0;
            MasterGrade = 0;
            ctrl.portrait.spriteName = string.Empty;
            ctrl.name.Key = string.Empty;
            ctrl.level.text = string.Empty;
            ctrl.grade.gameObject.SetActive(false);
            ctrl.change.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns false and leaves the slot unchanged when Master.Get finds nothing for the ID;
        /// otherwise the portrait uses the lowercased illustration name combined with the costume
        /// ID.
        /// </summary>
        public bool SetMaster(int sid, int costumeID, int level, int grade) {
            var master = Coma.Data.Master.Get(sid);
            if (master == null) {
                return false;
            }

            this.MasterSID = sid;
            this.MasterLevel = level;
            this.MasterGrade = grade;
            SBBUIUtil.SetMasterSpriteWithCostume(ctrl.portrait, master.GetIllust().ToLower(), costumeID);
            ctrl.name.Key = master.name;
            ctrl.level.text = "Lv." + level;
            ctrl.grade.Value = grade;
            ctrl.grade.gameObject.SetActive(true);

            return true;
        }

        public void SetChangeButtonVisible(bool visible)
        {
            ctrl.change.gameObject.SetActive(visible);
        }

        public void SetChangeButtonOnClickCallback(EventDelegate.Callback callback)
        {
            // Set replaces the earlier callback, so running setup again on the same slot does not
            // stack handlers.
            EventDelegate.Set(ctrl.change.onClick, callback);
        }
    }
}
