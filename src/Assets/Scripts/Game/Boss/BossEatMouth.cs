/*
 * Forwards each stage block the mouth trigger touches to that block's eat, passing the mouth's
 * transform.
 */
using UnityEngine;

public class BossEatMouth : MonoBehaviour
{
	void Start ()
    {
        
	}
	
	void Update ()
    {
        
	}

    void OnTriggerEnter(Collider collisionInfo)
    {
        if (collisionInfo.tag == "StageBlock")
        {
            collisionInfo.GetComponent<StageBlock>().eat(transform);
        }
    }
}
