using UnityEngine;

public class JumpPoint : MonoBehaviour
{
    #region Jumping
    // Jumping time
    public float jumpingTime;
    // is the Collider reset the player's jump counter
    public bool isJumpCountReset;
    #endregion

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    // Adding jump timer
    public void addJumpingTime(float time)
    {
        // The value only grows here; nothing in this class resets it.
        jumpingTime += time;
    }

    // Jump点がActiveAreaから出たら破壊する
    void OnTriggerExit(Collider collider)
    {
        // This fires only if this collider or the ActiveArea collider is a trigger.
        if(collider.tag == "ActiveArea")
        {
            Destroy(this.gameObject);
        }
    }
}
