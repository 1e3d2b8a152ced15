/*
 * Item tooltip popup that ToolTipUtil fills under the "info" child, either from a DC_ITEM or from
 * a sid, level and grade. The positioned Show methods move it to a point and clamp it inside the
 * screen. Each Show puts OnSelectUIObject into the shared UICamera.onSelect, replacing any other
 * handler, and Hide removes it again. Selecting any object not tagged "Tooltip" hides the tooltip,
 * and Hide clears the info and closes the popup.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;

namespace Coma.OutGame
{
    public class ItemTooltip : PopupBase
    {
        protected override void Awake()
        {
            base.Awake();
            Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // UICamera.onSelect is shared, so it is cleared here to stop it calling into this
            // destroyed tooltip.
            UICamera.onSelect = null;
        }

        public void ShowFixed(int sid, int level, int grade)
        {
            gameObject.SetActive(true);

            // A temporary item built only for display; grade goes into the upgrade level u_lv.
            var tooltipItem = new DC_ITEM();
            tooltipItem.sid = sid;
            tooltipItem.lv = level;
            tooltipItem.u_lv = grade;

            ToolTipUtil.SetItemInfo(transform.Find("info"), tooltipItem);

            UICamera.onSelect = null;
            UICamera.onSelect = OnSelectUIObject;
        }

        public void Show(float x, float y, int sid, int level, int grade)
        {
            // Unlike the other Show methods, this one opens through PopupBase.Show instead of only
            // activating the object.
            base.Show(null);

            var tooltipItem = new DC_ITEM();
            tooltipItem.sid = sid;
            tooltipItem.lv = level;
            tooltipItem.u_lv = grade;

            ToolTipUtil.SetItemInfo(transform.Find("info"), tooltipItem);

            UICamera.onSelect = null;

            transform.position = new Vector3(x, y);
            // Positions at the requested point first, because ClampInScreen starts from the
            // current position.
            transform.position = SBGUI.ClampInScreen(gameObject, transform.FindComponent<UISprite>("info", true));

            UICamera.onSelect = OnSelectUIObject;
        }

        public void Show(float x, float y, DC_ITEM info)
        {
            gameObject.SetActive(true);
            ToolTipUtil.SetItemInfo(transform.Find("info"), info);

            UICamera.onSelect = null;

            transform.position = new Vector3(x, y);
            transform.position = SBGUI.ClampInScreen(gameObject, transform.FindComponent<UISprite>("info", true));

            UICamera.onSelect = OnSelectUIObject;
        }

        void reset()
        {
            ToolTipUtil.ClearItemInfo(transform.Find("info"));
        }

        public void Hide()
        {
            reset();

            UICamera.onSelect = null;

            Close();
        }

        void OnSelectUIObject(GameObject go, bool selected)
        {
            // Any selection outside objects tagged "Tooltip" closes it.
            if (!go.tag.Equals("Tooltip"))
            {
                Hide();
            }
        }
    }
}
