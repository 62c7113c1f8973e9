// Stand-in for NGUI's UIDragScrollView: a drag on this object scrolls the scroll view sideways.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    // The host sends OnDrag; one screen pixel counts as one UI unit, and the game's scroll views move along x only.
    void OnDrag(Vector2 delta)
    {
        if (scrollView == null) return;
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        if (panel != null) panel.Scroll(new Vector3(delta.x, 0f, 0f));
    }
}
