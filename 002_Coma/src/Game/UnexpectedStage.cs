/*
 * Runs a stage that scores each enemy death by a mission value and shows the score in the UI.
 * Start finds the mission whose mapID equals this GameObject's name read as a number. When the UI
 * loads, the handler hides the master list and auto button, keeps only the room panel that matches
 * the mission's resource type, and takes its label for the score. Setting score rewrites that
 * label each time.
 */
using UnityEngine;
using System;

using CommonDataClass;
using Coma.Data;
using Coma.Utility;

namespace Coma.Game
{
    public class UnexpectedStage : NormalStage
    {
        private UnexpectedMission mission;
        private UILabel label;
        private int _score;

        public override Type type
        {
            get { return Stage.Type.Unexpected; }
        }

        /// <summary>
        /// The setter formats with group separators, so 12345 shows as 12,345 under an English
        /// culture.
        /// </summary>
        private int score
        {
            get { return _score; }
            set {
                _score = value;
                if (label != null) {
                    label.text = _score.ToString("N0");
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            EventManager.Add<Event.UIWasLoaded>(OnUIWasLoaded);
        }

        protected override void Start()
        {
            base.Start();
            
            int stageID = gameObject.name.ToInt();
            mission = UnexpectedMission.Find(e=>(e.mapID == stageID));
        }

        private void OnUIWasLoaded(Event.UIWasLoaded data)
        {
            UIRoot uiRoot = UIManager.GetSceneRoot();
            Transform transform = null;
            
            transform = uiRoot.transform.FindChildRecursive("MasterList");
            if (transform != null) {
                transform.SetActive(false);
            }

            transform = uiRoot.transform.FindChildRecursive("AutoButton");
            if (transform != null) {
                transform.SetActive(false);
            }

            Transform mode = uiRoot.transform.FindChildRecursive("mode");
            Transform t = null;
            // Only Candy and GAME_MONEY choose a room; any other type leaves both rooms visible
            // and no label.
            switch ((GameResourceType)mission.resourceType)
            {
            case GameResourceType.Candy:
                t = mode.FindChild("CandyRoom");
                mode.FindChild("GoldRoom").SetActive(false);
                break;
            case GameResourceType.GAME_MONEY:
                t = mode.FindChild("GoldRoom");
                mode.FindChild("CandyRoom").SetActive(false);
                break;
            }

            if (t != null) {
                label = t.GetComponentInChildren<UILabel>();
            }

            // Resets the score and writes 0 into the chosen label.
            score = 0;
        }

        protected override void OnActorDeadEvent(Event.ActorDead data)
        {
            base.OnActorDeadEvent(data);

            Character hostile = data.target.instance;
            // Only deaths of Enemies-camp characters add mission.countValue.
            if (hostile != null && hostile.camp == Actor.Camp.Enemies) {
                score += mission.countValue;
            }
        }
    }
}
