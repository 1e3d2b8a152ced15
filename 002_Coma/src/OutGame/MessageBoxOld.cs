/*
 * Message box that finds its yes, no and ok buttons and its label by child path under window in
 * Awake. Awake hides the buttons and hooks them to close with true or false; Show then reveals the
 * right ones, and OnDestroy detaches the same handlers. Every use checks the reference first, so a
 * prefab missing any of these children still works with the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame
{
public class MessageBoxOld : MessageBox
{
	private UIButton yes;
	private UIButton no;
	private UIButton ok;
	private UILabel label;

	protected override void Awake()
	{
		base.Awake ();

		yes = Coma.Utility.SBBUIUtil.getUIElement<UIButton> (transform, "window/yes", false);
		no = Coma.Utility.SBBUIUtil.getUIElement<UIButton> (transform, "window/no", false);
		ok = Coma.Utility.SBBUIUtil.getUIElement<UIButton> (transform, "window/ok", false);
		label = Coma.Utility.SBBUIUtil.getUIElement<UILabel> (transform, "window/label", false);

		if (yes) {
			EventDelegate.Add (yes.onClick, OnButtonYes);
			yes.gameObject.SetActive (false);
		}
		if (no) {
			EventDelegate.Add (no.onClick, OnButtonNo);
			no.gameObject.SetActive (false);
		}
		if (ok) {
			EventDelegate.Add (ok.onClick, OnButtonOK);
			ok.gameObject.SetActive (false);
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		if (yes) {
			EventDelegate.Remove (yes.onClick, OnButtonYes);
		}
		if (no) {
			EventDelegate.Remove (no.onClick, OnButtonNo);
		}
		if (ok) {
			EventDelegate.Remove (ok.onClick, OnButtonOK);
		}
	}

	private void OnButtonYes()
	{
		doClose (true);
	}

	private void OnButtonNo()
	{
		doClose (false);
	}

	private void OnButtonOK()
	{
		doClose (true);
	}

	public override void Show(string message, Type type, PopupBase.Callback callback = null)
	{
		base.Show (message, type, callback);
		if (label) {
			label.text = message;
		}
		// Only OK and YESNO have cases; for QUIT the buttons keep whatever state they already had,
		// which after Awake is all hidden.
		switch (type)
		{
		case Type.OK:
			if (ok) {
				ok.gameObject.SetActive (true);
				// The collider is switched back on each time the button is shown, so a button
				// whose collider was disabled elsewhere becomes clickable again.
				ok.GetComponent<BoxCollider> ().enabled = true;
			}
			if (yes) {
				yes.gameObject.SetActive (false);
			}
			if (no) {
				no.gameObject.SetActive (false);
			}
			break;
		case Type.YESNO:
			if (yes) {
				yes.gameObject.SetActive (true);
				yes.GetComponent<BoxCollider> ().enabled = true;
			}
			if (no) {
				no.gameObject.SetActive (true);
				no.GetComponent<BoxCollider> ().enabled = true;
			}
			if (ok) {
				ok.gameObject.SetActive (false);
			}
			break;
		}
	}
}
}
