/*
 * Base for out-game popups. Show and Close toggle the GameObject between before and after hooks,
 * and the resulting OnEnable and OnDisable send PopUpOpened and PopUpClosed; OnDestroy also sends
 * PopUpClosed. The callback given to Show is kept for subclasses to answer, and a subclass can
 * block CloseIfPossible by clearing isPossibleToClose.
 */
using UnityEngine;

namespace Coma.OutGame
{
public class PopupBase : ZENMETORContainerBase
{
    public enum PopUpType
    {
        Interaction,
        NonInteraction,
        MessageBox,
    }

    public delegate void Callback(bool response);

    protected PopupBase.Callback callback = null;
    protected SceneBase scene;
    protected bool isPossibleToClose = true;

    protected virtual void Awake() {
    }
        
    protected virtual void Start () {
		scene = GetComponentInParent<SceneBase> ();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy ();
        EventManager.Send(new Event.PopUpClosed(this), false);
        StopAllCoroutines();
    }

    protected virtual void OnEnable() {
        EventManager.Send(new Event.PopUpOpened(this), false);
    }

    protected virtual void OnDisable() {
        EventManager.Send(new Event.PopUpClosed(this), false);
    }

	public virtual PopUpType getPopUpType()
	{
		return PopUpType.Interaction;
	}

    public virtual void Show(PopupBase.Callback callback = null)
    {
        this.beforeOpen ();

        gameObject.SetActive(true);
        this.callback = callback;

        // Start may not have run yet when Show is first called on an inactive popup, so the parent
        // scene is looked up here as well.
        if(scene == null)
        {
            scene = GetComponentInParent<SceneBase>();
        }

        if(scene != null)
        {
            scene.transform.SetChildActive("(tutorial)hightlight", true);
        }

        this.afterOpen();
    }

    public virtual void Close()
    {
	    // A popup that is already hidden returns at once, so the close hooks and tooltip hiding
	    // run once per opening.
	    if (!gameObject.activeSelf)
		    return;

        this.beforeClose ();

        Coma.Utility.SBBUIUtil.hideToolTip ();

        gameObject.SetActive(false);

        this.afterClose();
    }

    public virtual bool CloseIfPossible()
    {
        if (isPossibleToClose) {
		    Close ();
            return true;
        }

        return false;
    }

	protected virtual void beforeOpen() {}
	protected virtual void afterOpen() {}

	protected virtual void beforeClose() {}
	protected virtual void afterClose() {}

	/// <summary>
	/// Hides the object directly, skipping beforeClose, afterClose and the tooltip hiding that
	/// Close does; OnDisable still sends PopUpClosed.
	/// </summary>
	void OnFinishScale() {
		gameObject.SetActive(false);
    }

}
}
