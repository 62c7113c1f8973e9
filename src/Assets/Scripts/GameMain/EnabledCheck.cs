/*
 * Enables a chosen MonoBehaviour and Animator only while the renderer on this object is seen by
 * some camera, so they stop updating off screen. Null references are skipped.
 */
using UnityEngine;

public class EnabledCheck : MonoBehaviour
{
    public MonoBehaviour mainScript;
    public Animator animator;

    //可視判定
    void OnBecameVisible()
    {
        if (mainScript != null)
        {
            mainScript.enabled = true;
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
            mainScript.enabled = false;
        }
        if (animator != null)
        {
            animator.enabled = false;
        }
    }
}
