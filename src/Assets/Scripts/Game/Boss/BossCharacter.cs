/*
 * Moves a boss that falls under manual gravity until it leaves a Sea trigger. It then bobs up to y
 * 1.5 and starts chasing the player along x. init must run first: it stores the target, turns off
 * the rigidbody's own gravity and activates the boss. Update either accelerates the chase or
 * applies gravity, and moveUpdate copies velocity onto the rigidbody every frame. Enemy triggers
 * can stun the boss or end it. Stage blocks it touches are told to brake, and its mouth object is
 * only enabled once the chase begins.
 */
using UnityEngine;

public class BossCharacter : MonoBehaviour
{
    const float jumpPow = 10.0f;
    const float gravityLimit = -35.0f;

    const float dashSpeed = 4.0f;
    const float dashSpeedMax = 15.0f;
    const float dashSpeedMin = 7.0f;
    const float distanceLimmit = 8.5f;

    public Animator animator;

    Transform target = null;

    public Collider[] colliderList;
    public GameObject eatObj;

    public bool isChase = false;
    /// <summary>
    /// While true, the dash gains no speed. onEye clears it.
    /// </summary>
    bool isDamage = false;

    /// <summary>
    /// Once set, dashUpdate stops, and the zeroed velocity keeps the boss still.
    /// </summary>
    bool isEnd = false;

    Rigidbody rigidbody = null;

    Vector3 gravity;
    Vector3 velocity;

    public GameObject eye;
    public GameObject damageEye;

    public GameObject[] damageObjList;

    bool isInSea = false;

    void Update()
    {
        if (isChase)
        {
            if (!isEnd)
            {
                dashUpdate();
            }
        }
        else if (!isInSea)
        {
            // Gravity is added by hand because init disables the rigidbody's gravity. It stops
            // once the boss has left the sea trigger.
            velocity += gravity * Time.deltaTime;
        }

        moveUpdate();
    }

    public void init(Transform player)
    {
        MainGame_Master._mainGame_Master.isBossEvent = true;


        target = player;

        gravity = Physics.gravity;
        rigidbody = GetComponent<Rigidbody>();

        rigidbody.useGravity = false;

        // Moves the boss up one level in the hierarchy, out from under its current parent.
        transform.parent = transform.parent.parent;


        // Turns on one damage object per area index below the current area, so the list needs at
        // least that many entries.
        for (int i = 0; i < MainGame_Master.getAreaIndex(); i++)
        {
            damageObjList[i].SetActive(true);
        }

        gameObject.SetActive(true);
    }

    void dashUpdate()
    {
        // Positive when the player is ahead of the boss on x.
        float distance = target.transform.position.x - transform.position.x;
        if (distance < distanceLimmit)
        {
            // Within 8.5 units the speed is pinned at 7, even while damaged.
            velocity.x = dashSpeedMin;
        }
        else
        {
            float power = distance / distanceLimmit;
            // Acceleration is 4 plus the cube of distance over 8.5. For example, at distance 17 it
            // is 4 + 2³ = 12 per second, so speed climbs from 7 to the cap of 15 in about 0.67 s.
            velocity.x += (dashSpeed + power * power * power) * Time.deltaTime * (isDamage ? 0 : 1);

            if (velocity.x > dashSpeedMax)
            {
                velocity.x = dashSpeedMax;
            }
        }
    }

    void moveUpdate()
    {
        rigidbody.velocity = velocity;
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        string tag = collisionInfo.tag;

        if (tag == "StageBlock")
        {
            collisionInfo.GetComponent<StageBlock>().brake();
        }

        if (tag == "Enemy")
        {
            Enemy enemy = collisionInfo.GetComponent<Enemy>();

            // The enemy's flag is cleared so that the same enemy deals this damage once.
            if (enemy.isBossDamage)
            {
                enemy.isBossDamage = false;

                isDamage = true;

                eye.SetActive(false);
                damageEye.SetActive(true);

                iTween.Stop(gameObject);
                iTween.ShakePosition(gameObject, iTween.Hash("y", 0.5f, "time", 0.7f));

                Sound.playSE("Sounds/SE_Bom");
                Sound.playSE("Sounds/SE_BossDamage");

                animator.SetTrigger("damage");
                Instantiate(Resources.Load("Effects/BBokanClash") as GameObject, collisionInfo.transform.position, Quaternion.Euler(Vector3.zero));
            }
            else if (enemy.isBossEnd)
            {
                isEnd = true;
                foreach (Collider item in colliderList)
                {
                    item.enabled = false;
                }
                eatObj.SetActive(false);
                velocity = Vector3.zero;
                eye.SetActive(false);
                damageEye.SetActive(true);
                animator.SetTrigger("end");
                Instantiate(Resources.Load("Effects/BBokanEndClash") as GameObject, collisionInfo.transform.position, Quaternion.Euler(Vector3.zero));

                Sound.playSE("Sounds/SE_Bom");
                Sound.playSE("Sounds/SE_BossDamage");
            }

            // Every enemy hit is passed to clash, whether it stunned the boss, ended it or did
            // neither.
            enemy.clash();
        }
    }

    void Start()
    {

    }

    public void onEye()
    {
        isDamage = false;
        eye.SetActive(true);
        damageEye.SetActive(false);
    }

    public void onDamageEye()
    {
    }

    void OnTriggerExit(Collider collisionInfo)
    {
        string tag = collisionInfo.tag;

        // Reacts only to the first exit from the sea. After that the manual gravity in Update
        // stays off.
        if (!isInSea && tag == "Sea")
        {
            isInSea = true;

            rigidbody.velocity = Vector3.zero;
            velocity = Vector3.zero;
            // Zeroing velocity keeps moveUpdate from fighting the tween. chaseStart is called by
            // name when the tween completes.
            iTween.MoveTo(gameObject, iTween.Hash("y", 1.5f, "time", 1.3f, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "chaseStart"));
        }
    }

    void chaseStart()
    {
        isChase = true;
        eatObj.SetActive(true);
        Debug.Log("Boss start chase");
    }
}
