/*
 * Base message box popup. Show stores the callback, opens the popup, and puts it on the SystemUI
 * layer while a VisitPopup exists, or on the UI layer otherwise. Closing hides the popup first and
 * then passes a bool answer to the stored callback.
 */
namespace Coma.OutGame
{
using Coma.Utility;
using UnityEngine;

public class MessageBox : PopupBase
{
    public enum Type
    {
        OK,
        YESNO,
        QUIT,
    }

    public override PopupBase.PopUpType getPopUpType()
    {
        return PopupBase.PopUpType.MessageBox;
    }

    public virtual void Show(string message, Type type, PopupBase.Callback callback = null)
    {
        base.Show(callback);

        if (FindObjectOfType<Visit.VisitPopup>() != null)
        {
            gameObject.ChangeLayer(LayerMask.NameToLayer("SystemUI"));
        }
        else
        {
            gameObject.ChangeLayer(LayerMask.NameToLayer("UI"));
        }
    }

    protected void doClose(bool result)
    {
        Close();
        callbackResult(result);
    }

    private void callbackResult(bool result)
    {
        if (this.callback != null)
        {
            this.callback(result);
        }
    }

    /// <summary>
    /// Reports false to the callback only when the base actually closed the box; when
    /// isPossibleToClose is false, nothing is closed or reported.
    /// </summary>
    public override bool CloseIfPossible()
    {
        if (base.CloseIfPossible())
        {
            this.callbackResult(false);
            return true;
        }

        return false;
    }
}
}
