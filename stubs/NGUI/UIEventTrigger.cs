// Stand-in for NGUI's UIEventTrigger: runs its lists when the host sends OnClick or OnPress.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    public void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    public void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
