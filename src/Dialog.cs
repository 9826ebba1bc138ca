using System;
using UnityEngine;

// A button of a dialog: its label and what a click does.
public class DialogButtonInfo
{
	public string label;
	public Action onClick;
}

// A message shown to the player in the question dialog.
public static class Dialog
{
	public static void Show(string inTitle, string inMessage, bool inCancelable, Actor[] inSpeakers, DialogButtonInfo inLeft, DialogButtonInfo inRight)
	{
		QuestionDlg question = UnityEngine.Object.FindObjectOfType<QuestionDlg>(true);
		question.Open();
		question.ShowQuestion(inMessage, inLeft.label, inLeft.onClick, inRight.label, inRight.onClick);
	}
}
