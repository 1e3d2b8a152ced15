/*
 * Shows one scenario entry with an image, a title, up to three grade stars and a lock overlay.
 * Start caches the child widgets by name, and SetScenarioItem fills them, so it must not be called
 * before Start has run.
 */
using UnityEngine;

namespace Coma.OutGame
{
    public class ScenarioItem : MonoBehaviour
    {
        private UISprite image;
        private UILabel titleText;

        private UISprite gradeStar1;
        private UISprite gradeStar2;
        private UISprite gradeStar3;

        private GameObject lockObject;

        /// <summary>
        /// Looks up the children "Image", "Label", "Star/Star1..3" and "Lock". If any of them is
        /// missing, the lookup fails here.
        /// </summary>
        void Start()
        {
            image = transform.FindChild("Image").GetComponent<UISprite>();
            titleText = transform.FindChild("Label").GetComponent<UILabel>();

            Transform star = transform.FindChild("Star");
            gradeStar1 = star.FindChild("Star1").GetComponent<UISprite>();
            gradeStar2 = star.FindChild("Star2").GetComponent<UISprite>();
            gradeStar3 = star.FindChild("Star3").GetComponent<UISprite>();

            lockObject = transform.FindChild("Lock").gameObject;
        }

        public void SetScenarioItem(string imageName, string title, int grade, bool isLock)
        {
            lockObject.SetActive(isLock);

            image.spriteName = imageName;
            titleText.text = title;

            // Each star lights when grade reaches its position. For example, grade 2 gives "star",
            // "star", "star_bg", and grade 0 or below shows all three as background.
            gradeStar1.spriteName = (grade >= 1) ? "star" : "star_bg";
            gradeStar2.spriteName = (grade >= 2) ? "star" : "star_bg";
            gradeStar3.spriteName = (grade >= 3) ? "star" : "star_bg";
        }
    }
}
