/*
 * Plays the master-parts result sequence. For each parts entry from an OpenMasterMemories event,
 * it shows the master's current grade and parts, animates the count up to the new amount with
 * grade-up popups along the way, then commits the new masters and parts to DataManager and closes.
 * An opening can be reserved: the event then sets the static reserved flag and closes, and
 * openIfReserved later finds and shows the popup and waits for it to close. Show needs parts set
 * by an event first, since ProcessMasters reads it.
 */
using System.Collections; 
using System.Collections.Generic;
using CommonDataClass; 
using UnityEngine;
using Coma.Data;
using Coma.Game;
using Master = Coma.Data.Master;
using Coma.Utility;


namespace Coma.OutGame
{
    public class PopupMasterMemories : PopupBase
    {
        /// <summary>
        /// Attributes
        /// </summary>
        [System.Serializable]
        public struct Attributes
        {
            public Color ambient;
            public float waitTime;
            public GameObject popupGrade;
            public GameObject popupAcquire;
        }

        public Attributes attributes;

        /// <summary>
        /// PartsAttributes
        /// </summary>
        [System.Serializable]
        public struct PartsAttributes
        {
            public float increase;
            public float max;
            public float delay;
        }

        public PartsAttributes partsAttributes;

        /// <summary>
        /// MasterAttributes
        /// </summary>
        [System.Serializable]
        public struct MasterAttributes
        {
            public GameObject root;
            public GameObject bg;
            public Transform spawnNode;
            public GameObject effectNode;
            public AnimationCurve scale;
            public float scaleDuration;
            public float remainDuration;
            public UILabel name;
            public Transform stars;
        }

        public MasterAttributes masterAttributes;
        List<DC_CHAR> masters;
        List<DC_CHAR_PARTS> parts;

        protected override void Awake ()
        {
            base.Awake ();

            // With this cleared, CloseIfPossible returns false without closing; ProcessMasters
            // calls Close itself when every entry is done.
            this.isPossibleToClose = false;
            attributes.popupGrade.SetActive(false);
            attributes.popupAcquire.SetActive(false);
        }

        public override void Initialize(bool isAdditiveUI)
        {
            base.Initialize(isAdditiveUI);

            EventManager.Add<UILogicEvent.OpenMasterMemories>(this.OnOpenMasterMemories);
            EventManager.Add<UILogicEvent.StartMasterMemories>(this.OnStartMasterMemories);
        }

        /// <summary>
        /// Shared across instances and set by the latest OpenMasterMemories event that had parts;
        /// openIfReserved clears it only after the popup it showed has been deactivated.
        /// </summary>
        public static bool reserved = false;

        public static IEnumerator openIfReserved()
        {
            if(reserved)
            {
                PopupMasterMemories popupMasterMemories = null;
                while (true)
                {
                    // Polls once per frame until the popup exists under the scene root.
                    popupMasterMemories = UIManager.GetSceneRoot().FindComponent<PopupMasterMemories>("PopupMasterMemories");
                    if (popupMasterMemories != null)
                    {
                        break;
                    }

                    yield return 0;
                }
                popupMasterMemories.Show();

                // Waits for the popup to become inactive, which happens when ProcessMasters ends
                // with Close.
                while(true)
                {
                    if(popupMasterMemories.isActiveAndEnabled == false)
                    {
                        break;
                    }
                    yield return 0;
                }

                reserved = false;
            }
        }

        private void OnOpenMasterMemories(UILogicEvent.OpenMasterMemories data)
        {
            // Both lists are stored before the empty check, so an event with no parts still
            // replaces them but does not open, close or change reserved.
            masters = data.masters;
            parts = data.parts;

            if((parts == null || parts.Count == 0))
            {
                return;
            }

            reserved = data.reserve;

            if( data.reserve == false)
            {
                this.Show();
            }
            else
            {
                // A reserved opening only closes the popup for now; openIfReserved shows it later,
                // reusing the stored lists.
                Close();
            }
        }

        private void OnStartMasterMemories(UILogicEvent.StartMasterMemories data)
        {
            this.Show();
        }

        public override void Show(PopupBase.Callback callback = null)
        {
			base.Show (callback);

			masterAttributes.spawnNode.RemoveAllChild();

            StartCoroutine(ProcessMasters());
		}

		public override void Close()
		{
			base.Close ();

            // Every close, including the one at the end of ProcessMasters, announces that the
            // MasterParts modal popup has closed.
            EventManager.Send(new Event.ModalPopUpClosed(Event.ModalPopUpType.MasterParts), false);
        }

        void UpdateMasterInfo(DC_CHAR masterInfo, DC_CHAR_PARTS parts)
        {
            Master masterData = Master.Get(masterInfo.sid);
            Transform window = transform.Find("Window");
            window.SetChildSpriteName("Portrait/Texture", System.IO.Path.GetFileName(masterData.icon));
            window.FindComponent<GradeStars>("Portrait/GradeStars").Value = masterInfo.star_grade;
            this.transform.localize("Window/Info/Name", masterData.name);
            UILabel label = this.transform.FindComponent<UILabel>("Window/Info/Parts/Label");
            UISlider slider = this.transform.FindComponent<UISlider>("Window/Info/Parts");
            // Grade 5 is treated as the top: no next GradeExp row is read, and the label shows the
            // Max text.
            if (masterInfo.star_grade == 5)
            {
                label.localize("UI.Common.Max");
            }
            else
            {
                // Shows parts against the next grade's requirement. For example, 30 parts with
                // needExp 60 gives "30 / 60" and a slider at 0.5; a missing parts entry counts as
                // 0.
                int pointParts = parts != null ? parts.amount : 0;
                int needParts = GradeExp.Get(masterInfo.star_grade + 1).needExp;
                label.setText(string.Format("{0} / {1}", pointParts, needParts));
                slider.value = (float)pointParts / (float)needParts;
            }
        }

        IEnumerator ProcessMasters()
        {
            RenderSettings.ambientLight = attributes.ambient;
            int c = 0;
            while (c < this.parts.Count)
            {
                int sid = parts[c].sid;

                //사용자의 정보
                DC_CHAR masterInfo = Singleton<DataManager>.Instance.FindMaster(sid);

                // A master the player does not own yet is represented by a new DC_CHAR at the
                // table's starting grade, so the first display has a grade to show.
                if (masterInfo == null)
                {
                    Master master = Master.Get(sid);

                    masterInfo = new DC_CHAR();
                    masterInfo.sid = sid;
                    masterInfo.star_grade = master.startGrade;
                }

                this.UpdateMasterInfo(masterInfo, parts[c]);

                DC_CHAR newMasterInfo = null;
                // The target state comes from the event's masters list by sid; without a match,
                // the current state is reused as the target.
                if (masters != null && masters.Count > 0)
                {
                    newMasterInfo = masters.Find(delegate(DC_CHAR e) { return e.sid == sid; });
                }

                if (newMasterInfo == null)
                {
                    newMasterInfo = masterInfo;
                }

                yield return StartCoroutine(ProcessUpgrade(newMasterInfo, parts[c]));

                UpdateMasterInfo(newMasterInfo, parts[c]);

                yield return new WaitForSeconds(attributes.waitTime);

                c++;
            }

            // DataManager is updated only after all the animations, because ProcessUpgrade reads
            // the owned master and parts from it as the starting point of each count.
            Singleton<DataManager>.Instance.setMasterAndMasterParts(parts, masters);

            RenderSettings.ambientLight = SceneBase.ambient;
            Close();
        }

        IEnumerator ProcessUpgrade(DC_CHAR info, DC_CHAR_PARTS parts)
        {
            UILabel label = this.transform.FindComponent<UILabel>("Window/Info/Parts/Label");
            UISlider slider = this.transform.FindComponent<UISlider>("Window/Info/Parts");
            float add = 1f;

            // The start state is the player's data before the result is committed; info supplies
            // the target grade and parts supplies the target amount.
            DC_CHAR ownedMaster = Singleton<DataManager>.Instance.FindMaster(info.sid);
            DC_CHAR_PARTS ownedParts = Singleton<DataManager>.Instance.FindMasterParts(info.sid);

            int currentGrade = 0;
            int endGrade = 0;
            int currentParts = 0;
            int endParts = 0;
            int needParts = 0;

            // For an unowned master, needParts is the sum of needExp for grades 1 up to the start
            // grade; for example, start grade 2 with needExp 10 and 20 gives 30.
            if (ownedMaster == null)
            {
                currentGrade = info.GetMaster().startGrade;

                for (int c = 1; c <= currentGrade; c++)
                {
                    needParts += GradeExp.Find(e => e.ID == c).needExp;
                }
            }
            else
            {
                currentGrade = ownedMaster.star_grade;

                // At grade 5 there is nothing to count, so the coroutine ends at once and the
                // display set by UpdateMasterInfo stays.
                if (ownedMaster.star_grade == 5)
                {
                    yield break;
                }

                needParts = GradeExp.Find(e => e.ID == currentGrade + 1).needExp;
            }

            endGrade = info.star_grade;

            if (parts != null)
            {
                endParts = parts.amount;
            }

            if (ownedParts != null)
            {
                currentParts = ownedParts.amount;
            }

            while (true)
            {
                // The step is truncated to an int, so with increase 0.5 the steps run 1, 1, 2, 2,
                // 3 and so on up to max.
                currentParts += (int)add;

                if (currentGrade == 5)
                {
                    break;
                }

                // Trace: grade 2 with 10 parts, needExp 20 for grade 3, target grade 3 with 5
                // parts, increase 1 and max 3. The count goes 11, 13, 16, 19, then 22 rolls over
                // to grade 3 at 0, then 3 and 6, which snaps to 5 and ends.
                if (currentGrade == endGrade && currentParts >= endParts)
                {
                    currentParts = endParts;
                    label.setText(string.Format("{0} / {1}", currentParts, needParts));
                    slider.value = (float)currentParts / (float)needParts;
                    break;
                }

                label.setText(string.Format("{0} / {1}", currentParts, needParts));
                slider.value = (float)currentParts / (float)needParts;

                if (currentParts >= needParts)
                {
                    bool popupOpen = true;
                    // The count restarts at 0, so any excess past needParts is not carried into
                    // the next grade.
                    currentParts = 0;
                    if (ownedMaster != null)
                    {
                        currentGrade++;
                        GameObject popup = attributes.popupGrade;
                        if (popup != null)
                        {
                            popup.GetComponent<PopupMasterGradeUp>().Show(new DC_CHAR { star_grade = currentGrade, sid = info.sid, lv = info.lv });
                        }
                        else
                        {
                            popupOpen = false;
                        }

                        if (popupOpen == true)
                        {
                            // Each grade-up waits until the PopupMasterGradeUp object is inactive
                            // again before counting on.
                            while (true)
                            {
                                if (popup != null && popup.activeSelf == false)
                                {
                                    break;
                                }
                                yield return 0;
                            }
                        }
                    }
                    else
                    {
                        // The first time an unowned master meets the requirement, its grade is not
                        // raised; later rollovers take the owned branch and raise it.
                        ownedMaster = new DC_CHAR();
                        ownedMaster.sid = info.sid;
                        ownedMaster.star_grade = currentGrade;
                    }

                    transform.FindComponent<GradeStars>("Window/Portrait/GradeStars").Value = currentGrade;
                    // At grade 5, needParts is left as it was, and the next pass breaks on the
                    // grade check.
                    if (currentGrade < 5)
                    {
                        needParts = GradeExp.Find(e => e.ID == currentGrade + 1).needExp;
                    }
                }

                // Speeds the count up by increase per step, capped at max, with delay seconds
                // between steps.
                add = Mathf.Min(add + partsAttributes.increase, partsAttributes.max);
                yield return new WaitForSeconds(partsAttributes.delay);
            }

            yield return 0;
        }

        /// <summary>
        /// Shows the name label and lights the first grade star children: grade 3 with five
        /// children sets 0 to 2 to star_on and 3 and 4 to star_off, and grade 0 hides the star row.
        /// </summary>
        private void SetTitle(string name, int grade)
        {
            masterAttributes.name.gameObject.SetActive(true);
            masterAttributes.name.localize(name);

            var stars = masterAttributes.stars;
            stars.SetActive(grade == 0 ? false : true);
            for(int i = 0; i < stars.childCount; ++i)
            {
                if(grade > i)
                {
                    stars.GetChild(i).SetSpriteName("star_on");
                }
                else
                {
                    stars.GetChild(i).SetSpriteName("star_off");
                }
            }
        }
    }
}
