/*
 * One-shot trigger that initialises whichever boss components are assigned and then destroys
 * itself.
 */
using UnityEngine;

public class BossEventArea : MonoBehaviour
{
    bool isBossEvent = false;

    public Boss boss;
    public BossCharacter bossCharacter;

    void Start()
    {
	
	}
	
	void Update()
    {
	
	}

    public void bossEvent(Transform player)
    {
        // Destroy takes effect at the end of the frame, so this flag blocks repeat calls before
        // then.
        if (isBossEvent) return;

        isBossEvent = true;

        if (bossCharacter != null)
        {
            bossCharacter.init(player); 
        }

        if (boss != null)
        {
            boss.init(player);
        }

        Destroy(gameObject);
    }
}
