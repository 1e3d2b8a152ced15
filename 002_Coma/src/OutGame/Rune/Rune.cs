/*
 * Rune lobby scene. On Start it announces itself as the current scene under "Lobby" and checks the
 * Tutorial23 step. The help button loads the ContentsGuide additive scene and shows its rune page.
 * Destroying the scene clears the new-rune state through ContentsChecker.
 */
namespace Coma.OutGame.Rune
{
    public class Rune : OutGameScene
    {
        protected override void Start()
        {
            base.Start();

            EventManager.Send(new Event.SetCurrentScene(this, "Lobby"));

            // 튜토리얼 검증
            CheckAndStartTutorialFlag(Coma.Data.TutorialStep.Tutorial23);
        }

        public void OnHelpButton()
        {
            additiveSceneLoader.LoadScene("ContentsGuide", () =>
            {
                // After the additive scene loads, this looks up a child named PopupGuide under
                // this scene's transform. If the child or its ContentsGuide component is missing,
                // nothing is shown.
                UnityEngine.Transform popupObj = transform.Find("PopupGuide");

                if (popupObj != null)
                {
                    ContentsGuide popup_guide = popupObj.GetComponent<ContentsGuide>();

                    if (popup_guide != null)
                    {
                        popup_guide.Show(ContentsGuide.Type.Rune);
                    }
                }
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // 볼 때 뿐임. 잠금처리 더이상 안함 2018-12-13.
            Coma.Data.ContentsChecker.ClearNewRune();
        }
    }
}
