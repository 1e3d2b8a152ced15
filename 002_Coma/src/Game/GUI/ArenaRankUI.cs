/*
 * Runs the arena match clock and the start banner. Awake finds the timer label, hides the banner
 * and subscribes to intro and game start. The intro limits the NGUI camera to the UI layer and
 * shows the banner after gameStartDelay seconds. Game start begins a once-a-second countdown that
 * ends the match as a draw when the time runs out.
 */
using UnityEngine;

using Coma.Data;
using Coma.Utility;

namespace Coma.Game.GUI
{
    public class ArenaRankUI : MonoBehaviour
    {
        public GameObject gameStart;
        
        private UILabel timerLabel;
        public float gameStartDelay = 1;

        void Awake()
        {
            this.timerLabel      = this.transform.FindComponent<UILabel>("Timer/Label");

            EventManager.Add<Event.GameStart>(OnGameStart);
            EventManager.Add<Event.IntroStart>(onIntroStart);
            hideGameStart();
		}

        void onIntroStart(Event.IntroStart data)
        {
            GameScene.Instance.nguiCamera.camera.cullingMask = LayerMask.GetMask("UI");
            // Invoke calls the method by name, so this string must stay in step with the
            // showGameStart method.
            Invoke("showGameStart", gameStartDelay);
        }
        
        void OnGameStart(Event.GameStart data)
        {
            // The first tick runs at once and then every second, until UpdateTime cancels it.
            InvokeRepeating("UpdateTime", 0, 1f);
        }
        
        void OnDestroy()
        {
            EventManager.Remove(this);
        }

        private void UpdateTime()
        {
            int totalSeconds = (int)GameScene.Instance.gameTime;

            // At zero or below, the countdown stops and a draw is sent. The label still updates
            // afterwards and shows zero minutes and seconds.
            if (totalSeconds <= 0)
            {
                totalSeconds = 0;

                CancelInvoke("UpdateTime");
                EventManager.Send(new Event.GameOver(UIStageResult.Draw));
            }

            if (timerLabel != null)
            {
                string min = (totalSeconds / 60).ToString("00");
                string sec = (totalSeconds % 60).ToString("00");

                // Each digit is shifted to a letter counted from 'a'. For example, 125 seconds
                // gives "02" and "05", shown as "ac:af".
                char[] chars = min.ToString().ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    chars[i] = (char)(chars[i] - '0' + 'a');
                }
                min = new string(chars);

                chars = sec.ToString().ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    chars[i] = (char)(chars[i] - '0' + 'a');
                }
                sec = new string(chars);

                this.timerLabel.text = string.Format("{0}:{1}", min, sec);
            } 
        }

        void hideGameStart()
        {
            if(this.gameStart == null)
                return;

            this.gameStart.SetActive(false);
        }

        void showGameStart()
        {
            if(this.gameStart == null)
                return;

            // The parent is activated as well, so the banner appears even if its container was
            // inactive.
            this.gameStart.transform.parent.SetActive(true);
            this.gameStart.SetActive(true);
            this.gameStart.transform.ReplayTweeners();
        }
    }
}
