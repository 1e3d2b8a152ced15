/*
 * Shows completed missions one at a time from the static completedQueue, which any code can fill
 * with mission ids. Update takes the next id only in the Ready state; Pop switches to Process and
 * shows and tweens the window with the mission's name and description. The tween's finish handler
 * hides the window and returns to Ready. Close is overridden to do nothing, so the popup stays
 * active to keep draining the queue.
 */
namespace Coma.OutGame
{
using System.Collections.Generic;
using UnityEngine;
using Coma.Data;
using Coma.Utility;

public class MissionNotification : PopupBase
{
    public static Queue<int> completedQueue = new Queue<int>();

    private enum State
    {
        Ready,
        Process,
    }

    [System.Serializable]
    public struct Attributes
    {
        public GameObject window;
    }

    public Attributes attributes;
    State state;

	protected override void Start ()
    {
        base.Start ();

        Init ();
    }

    private void Init()
    {
        attributes.window.SetActive (false);

        state = State.Ready;
    }

    public override PopupBase.PopUpType getPopUpType ()
    {
        return PopupBase.PopUpType.NonInteraction;
    }

    public override void Show(PopupBase.Callback callback)
    {
        base.Show (callback);
        Init ();
    }

    public override void Close()
    {
    }

	private void Update ()
    {
        switch (state) {
        case State.Ready:
            if (completedQueue.Count > 0) {
                Pop ();
            }
            break;
        }
	}
    
    private void Pop()
    {
        int missionId = completedQueue.Dequeue ();
        Data.MissionTable missionData = Data.MissionTable.Get (missionId);
        // An id with no table entry is dropped from the queue while the state stays Ready, so the
        // next Update moves on to the following id.
        if (missionData == null) {
            return;
        }

        UITweener effectTween = attributes.window.GetComponent<UITweener> ();
        if (effectTween != null) {
            EventDelegate.Remove (effectTween.onFinished, OnFinished);
        }

        state = State.Process;

        GameObject window = attributes.window;
        window.SetActive (true);
        window.GetComponent<UISprite> ().SetAnchor (transform.parent);
        window.transform.ReplayTweeners ();
        window.transform.localize ("Title", missionData.missionName);
        window.transform.localize ("Description", missionData.missionDescription);

        if (effectTween != null) {
            effectTween.SetOnFinished (OnFinished);
        }
    }

    private void OnFinished()
    {
        attributes.window.SetActive (false);

        state = State.Ready;
    }

}

}
