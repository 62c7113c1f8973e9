// Stand-in for the native dialog plug-in: ShowSubmitDialog prints the message; the dialog is answered at once with OK.
using System;
using UnityEngine;

public class DialogManager
{
    static DialogManager instance;

    public static DialogManager Instance
    {
        get
        {
            if (instance == null) instance = new DialogManager();
            return instance;
        }
    }

    public void ShowSubmitDialog(string message, Action<bool> callback)
    {
        Engine.Notice("DialogManager: submit dialog: " + message.Replace("\n", "\\n") + " [OK]");
        if (callback != null) callback(false);
    }
}
