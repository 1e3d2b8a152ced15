/*
 * Shows one reserved master's sprite. The slot is hidden when the icon path is null or empty.
 * Otherwise only the path's file name is used as the sprite name, so "a/b/icon01" gives "icon01".
 */
using Coma.Data;
using Coma.Utility;

namespace Coma.Game.GUI
{
    public class AbyssNestVIPMasterSlot : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Tooltip("마스터 이미지")]
        public UISprite          __UI_Sprite_Master;

        public void setIcon(string icon)
        {
            bool active = !string.IsNullOrEmpty(icon);
            this.gameObject.SetActive(active);

            __UI_Sprite_Master.spriteName = System.IO.Path.GetFileName(icon);
        }
    }

}
