// Stand-in for NGUI's UITweener: the time line that TweenScale and TweenAlpha share.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;           // 0 = from, 1 = to
    bool forward = true;

    // An enabled tween plays (as in NGUI): it runs on unscaled time, and at its end
    // it disables itself and runs onFinished.
    void Update()
    {
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        factor = Mathf.Clamp01(factor + (forward ? step : -step));
        OnUpdate(factor);
        if (forward ? factor < 1f : factor > 0f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void Play(bool forward = true)
    {
        this.forward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    protected abstract void OnUpdate(float factor);
}
