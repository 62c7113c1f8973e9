/*
 * Turns a ChaseCharacter's isVisible flag and an Animator on and off as the renderer on this
 * object enters or leaves the view of any camera, so off-screen chasers skip animation and
 * splashes. Either reference may be null.
 */
using UnityEngine;

public class ChaseEnabledCheck : MonoBehaviour
{
    public ChaseCharacter mainScript;
    public Animator animator;

    //可視判定
    void OnBecameVisible()
    {
        if (mainScript != null)
        {
            mainScript.isVisible = true;
        }
        if (animator != null)
        {
            animator.enabled = true;
        }
    }

    // カメラに映っていないとき
    void OnBecameInvisible()
    {
        if (mainScript != null)
        {
            mainScript.isVisible = false;
        }
        if (animator != null)
        {
            animator.enabled = false;
        }
    }
}
