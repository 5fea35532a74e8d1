// Stand-in for the native OS dialog plug-in: prints the dialog and answers as its OK button would.
using System;
using UnityEngine;

public class DialogManager {

	public static readonly DialogManager Instance = new DialogManager();

	public void ShowSubmitDialog(string title, string message, Action<bool> callback){
		Debug.Log("Dialog: " + title + " - " + message);
		callback(true);
	}
}
