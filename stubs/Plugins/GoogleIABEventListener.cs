// Stand-in for the game's GoogleIAB event listener: holds the actions the game sets; GoogleIAB calls them.
using System;
using UnityEngine;

public class GoogleIABEventListener : MonoBehaviour
{
    public static GoogleIABEventListener googleIABEventListener;

    public Action<string> queryInventorySucceededAction;
    public Action purchaseSucceededAction;
    public Action purchaseFailedAction;

    void Awake()
    {
        googleIABEventListener = this;
    }
}
