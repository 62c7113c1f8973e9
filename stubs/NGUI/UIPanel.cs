// Stand-in for NGUI's UIPanel: the clip region's size and offset; nothing is clipped.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
    public Vector2 clipSize;    // size of the clip region; zero means the whole screen

    public Vector2 GetViewSize()
    {
        if (clipSize.x > 0f && clipSize.y > 0f) return clipSize;
        return new Vector2(Screen.width, Screen.height);
    }

    // Moves the panel while its clip region stays where it is (as scrolling does).
    internal void Scroll(Vector3 delta)
    {
        transform.localPosition = transform.localPosition + delta;
        clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
    }
}
