/*
 * Stores up to three callbacks, set through setEvent, setEvent2 and setEvent3, and runs the
 * matching one when playEvent, playEvent2 or playEvent3 is called. Setting a slot again replaces
 * its earlier callback rather than adding to it.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    private System.Action animationEvent;
    private System.Action animationEvent2;
    private System.Action animationEvent3;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //イベント登録
    public void setEvent(System.Action action)
    {
        animationEvent = action;
    }

    //イベント登録
    public void setEvent2(System.Action action)
    {
        animationEvent2 = action;
    }

    //イベント登録
    public void setEvent3(System.Action action)
    {
        animationEvent3 = action;
    }

    //アニメーションイベント
    public void playEvent()
    {
        // The null check lets a play method be called before its callback is set; it then does
        // nothing.
        if (animationEvent != null)
        {
            animationEvent();
        }
    }

    //アニメーションイベント
    public void playEvent2()
    {
        if (animationEvent2 != null)
        {
            this.animationEvent2();
        }
    }

    //アニメーションイベント
    public void playEvent3()
    {
        if (animationEvent3 != null)
        {
            this.animationEvent3();
        }
    }
}
