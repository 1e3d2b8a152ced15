/*
 * Message box whose buttons come from a serialized UIElements set. Start localizes the title and
 * button labels and wires the buttons: OK and Yes close with true, No closes with false, and the
 * extra button opens the developer store page without closing. Show picks which buttons are
 * visible for the box type and lays them out in one grid row.
 */
using UnityEngine;

namespace Coma.OutGame
{
public class MessageBoxNew : MessageBox
{
	[System.Serializable]
	public struct UIElements
	{
		public UILabel label_title;
		public UILabel label_text;
		public UIButton button_ok;
		public UIButton button_yes;
		public UIButton button_no;
        public UIButton button_more_game;
		public UIGrid grid_button;
	}

	[Tooltip ("UI Elements")]
	public UIElements uiElements;

	protected override void Start ()
	{
		base.Start ();

		Coma.Utility.ZENMETORTextUtil.localize(uiElements.label_title, "UI.Common.Notice");

        initButton (uiElements.button_ok, "UI.Common.Ok",  () => { doClose (true); });
        initButton (uiElements.button_yes, "UI.Common.Yes",  () => { doClose (true); });
        initButton (uiElements.button_no, "UI.Common.No",  () => { doClose (false); });
        initButton (uiElements.button_more_game, "UI.Common.MoreGame.Button",  () => {
            AppInfo.OpenAppStoreDeveloper(Data.UISetting.moreGameURL());
        });
	}

	/// <summary>
	/// Expects a UIEventTrigger on the button, whose onClick list receives the callback; if
	/// GetComponent finds none, the call throws.
	/// </summary>
	private void initButton(UIButton button, string labelKey, EventDelegate.Callback callback)
	{
		Coma.Utility.ZENMETORTextUtil.localizeButton(button, labelKey);

        EventDelegate.Add(button.GetComponent<UIEventTrigger>().onClick, callback);
    }

	private void setButtonVisible(UIButton button, bool visible)
	{
		button.gameObject.SetActive (visible);
    }


	public override void Show (string message, Type type, PopupBase.Callback callback = null)
	{
        // When the extra button cannot be offered, a QUIT request falls back to the Yes/No layout
        // before the base or the switch sees the type.
        if(type == Type.QUIT && !Utility.SBBUIUtil.isAvailableMoreGameButton())
        {
            type = Type.YESNO;
        }

        base.Show (message, type, callback);

		uiElements.label_text.text = message;

        int countMaxButtonPerLine = 0;

		switch (type) {
		case Type.OK:
			setButtonVisible(uiElements.button_ok, true);
			setButtonVisible(uiElements.button_yes, false);
			setButtonVisible(uiElements.button_no, false);
			setButtonVisible(uiElements.button_more_game, false);
            countMaxButtonPerLine = 1;
			break;
		case Type.YESNO:
			setButtonVisible(uiElements.button_ok, false);
			setButtonVisible(uiElements.button_yes, true);
			setButtonVisible(uiElements.button_no, true);
            setButtonVisible(uiElements.button_more_game, false);
            countMaxButtonPerLine = 2;
			break;

        case Type.QUIT:
            setButtonVisible (uiElements.button_ok, false);
            setButtonVisible (uiElements.button_yes, true);
            setButtonVisible (uiElements.button_no, true);
            setButtonVisible (uiElements.button_more_game, true);
            countMaxButtonPerLine = 3;
            break;
        }

        // The grid skips hidden buttons, and maxPerLine equals the visible count (1, 2 or 3), so a
        // YESNO box places Yes and No side by side on one line.
        uiElements.grid_button.hideInactive = true;
        uiElements.grid_button.maxPerLine = countMaxButtonPerLine;
        uiElements.grid_button.Reposition();

    }
}
}
