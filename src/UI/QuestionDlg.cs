/*
 * Shows a two-button question with labels and actions from the caller; a click runs that button's
 * action, then clears and closes. Back can stand in for one of the buttons. _ignoreCleanup records
 * that a click happened: only then does CleanupAndClose call Close, and OnDisable skips its own
 * cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class QuestionDlg : TalneRex.UI.UIWindow
{
	public Button leftButton;
	public Button rightButton;
	public Text leftLabel;
	public Text rightLable;
	public Text description;

	public Action _leftClick;
	public Action _rightClick;

	public CancelAutoClick _cancelAutoClick = CancelAutoClick.None;
	public enum CancelAutoClick
	{
		None,
		LeftClick,
		RightClick
	}

	public bool _ignoreCleanup = false;
	

	public override void OnDisable ()
	{
		if (_ignoreCleanup == false)
			CleanupAndClose ();
		base.OnDisable ();
	}
	
	public void ShowQuestion (string inDescription, string inLeftButtonName, Action inClickLeft, string inRightButtonName, Action inClickRight, CancelAutoClick inCancelAutoClick = CancelAutoClick.None)
	{
		description.text = inDescription;
		leftLabel.text = inLeftButtonName;
		_leftClick = inClickLeft;
		rightLable.text = inRightButtonName;
		_rightClick = inClickRight;
		_cancelAutoClick = inCancelAutoClick;
		_ignoreCleanup = false;
	}
	
	public void ClickLeft ()
	{
		// Set before the action runs, so if the action disables the window, OnDisable does not
		// clean up a second time.
		_ignoreCleanup = true;
		
		if (_leftClick != null)
			_leftClick ();
		CleanupAndClose ();
	}

	public void ClickRight ()
	{
		_ignoreCleanup = true;
		
		if (_rightClick != null)
			_rightClick ();
		CleanupAndClose ();
	}

	// Cancelling answers with the button the question named for it, else just closes.
	public override void Back ()
	{
		if (_cancelAutoClick == CancelAutoClick.LeftClick)
			ClickLeft ();
		else if (_cancelAutoClick == CancelAutoClick.RightClick)
			ClickRight ();
		else
			base.Back ();
	}

	public void CleanupAndClose ()
	{
		bool hasClicked = false;
		if (_ignoreCleanup)
			hasClicked = true;

		// Only the listener for the side chosen for cancel is removed.
		if (_cancelAutoClick == CancelAutoClick.LeftClick)
			leftButton.onClick.RemoveListener (ClickLeft);
		else if (_cancelAutoClick == CancelAutoClick.RightClick)
			rightButton.onClick.RemoveListener (ClickRight);
		
		_leftClick = null;
		_rightClick = null;
		
		// When reached from OnDisable without a click, this only clears the actions and does not
		// close.
		if (hasClicked)
			Close ();
	}
}
