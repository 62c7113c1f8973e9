// Stand-in for NGUI's UICenterOnChild: springs the parent panel until a chosen child is at the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    public float springStrength = 8f;
    public OnFinished onFinished;

    UIPanel panel;
    Vector3 goal;       // the panel's local position that puts the child at the centre
    bool moving;

    public void CenterOn(Transform target)
    {
        panel = null;
        for (Transform t = transform; t != null && panel == null; t = t.parent) panel = t.GetComponent<UIPanel>();
        if (panel == null || target == null) return;

        // The panel's centre, in its own space, is its clip offset.
        Vector3 local = panel.transform.InverseTransformPoint(target.position);
        goal = panel.transform.localPosition - new Vector3(local.x - panel.clipOffset.x, local.y - panel.clipOffset.y, 0f);
        moving = true;
    }

    // Each frame the panel covers springStrength * (unscaled) deltaTime of the way left, then snaps.
    void Update()
    {
        if (!moving || panel == null) return;
        Vector3 pos = panel.transform.localPosition;
        Vector3 left = goal - pos;
        float step = Mathf.Clamp01(springStrength * Time.unscaledDeltaTime);
        bool done = step >= 1f || left.magnitude * (1f - step) < 0.5f;
        panel.Scroll(done ? left : left * step);
        if (!done) return;
        moving = false;
        if (onFinished != null) onFinished();
    }
}
