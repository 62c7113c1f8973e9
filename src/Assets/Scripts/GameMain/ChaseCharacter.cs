/*
 * Drives a runner that chases the player character, staying a random distance behind it on the x
 * axis and moving through a CharacterController. Each LateUpdate builds the shared velocity
 * pVelocity in a fixed order: gravityUpdate sets its y part, dashUpdate sets its x part, and
 * playerMove applies it. Touching a jump point starts a jump or a glide, and Update keeps that
 * jump point active for its jumpingTime before jumpEnd ends the boost. Start adds every instance
 * to the static chaseCharaList, so that list must exist before any instance starts. A sea fall
 * during play removes and destroys the runner; otherwise the runner freezes, moves near the player
 * and bobs in the water.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaseCharacter : MonoBehaviour
{
    public SkinnedMeshRenderer skinMesh;
    public Mesh endMesh;
    /// <summary>
    /// Shared list of live chasers. Start adds to it and a sea fall during play removes from it, so
    /// the list stays in step with destroyed objects.
    /// </summary>
    public static List<GameObject> chaseCharaList;

    JumpPoint jumpPoint;
    float jumpPointTimeCount;
    /// <summary>
    /// Counts jumps since the last landing. Once it reaches 5, a jump point only starts a glide and
    /// gives no new upward impulse.
    /// </summary>
    const int maxJumpCount = 5;
    int jumpCount;

    bool isSky;
    bool isJump;
    bool isHighJump;
    bool isFlying;
    bool isEnemyClash;
    bool isEnd;
    const float jumpPow = 10;
    const float highJumpPow = 70.0f;
    float highJumpTime;
    /// <summary>
    /// For the first 0.2 s of a jump, 70 per second is added to the upward speed. At 60 fps this
    /// adds about 14 on top of the jumpPow of 10.
    /// </summary>
    const float highJumpTimeLimit = 0.2f;
    const float gravityLimit = -35;
    /// <summary>
    /// The vertical acceleration now in use. Gliding raises it toward a quarter of
    /// Physics.gravity.y, and both landing and jumpEnd set it back to full gravity.
    /// </summary>
    float gravity;

    //dash
    const float dashSpeed = 3.0f;   //移動速度
    const float dashSpeedLimit = 8.0f;   //移動速度制限
    /// <summary>
    /// Dash speed as a fraction of dashSpeedLimit, from 0 to 1, for the animator.
    /// </summary>
    float dashSpeedPar;

    //キャラクターコントローラー
    public CharacterController cController;
    public Animator animator;

    Vector3 pVelocity;

    /// <summary>
    /// The x distance behind the player that this chaser aims for, picked from 1.4 to 3.8 so that
    /// chasers spread out.
    /// </summary>
    float chaseDist;
    /// <summary>
    /// Set by ChaseEnabledCheck. It decides whether a sea fall spawns a splash.
    /// </summary>
    public bool isVisible;

    void Start()
    {
        chaseCharaList.Add(gameObject);
        transform.localScale = Vector3.one * 0.7f;
        chaseDist = Random.Range(1.4f, 3.8f);

        gravity = Physics.gravity.y;
        isSky = true;

        animator.SetFloat("DashSpeed", 1);

        animator.SetBool("Dash", true);
    }

    void Update()
    {
        if (jumpPoint != null)
        {
            // A jump point stays active for its jumpingTime. After that it is cleared, and jumpEnd
            // stops the boost and any glide.
            if (jumpPointTimeCount < jumpPoint.jumpingTime)
            {
                jumpPointTimeCount += Time.deltaTime;
            }
            else
            {
                jumpPoint = null;
                jumpPointTimeCount = 0;
                jumpEnd();
            }
        }
    }

    void LateUpdate()
    {
        // After the end state is entered, no physics runs and only the iTween motion moves the
        // object.
        if (!isEnd)
        {
            gravityUpdate();
            dashUpdate();
            playerMove();
        }
    }

    //衝突判定
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "JumpPoint")
        {
            // Entering another jump point replaces the current one and restarts its timer.
            jumpPoint = hit.gameObject.GetComponent<JumpPoint>();
            jumpPointTimeCount = 0;
            jump();
            // jump() has already tested the old count, so a reset point reached with 5 jumps still
            // only glides, and the next jump point gets a full jump.
            if (jumpPoint.isJumpCountReset)
            {
                jumpCount = 0;
            }
        }

        //海に落ちたか
        if (hit.gameObject.tag == "Sea")
        {
            playerSeaFall();
        }

        if(hit.gameObject.tag == "Goal"){
            // Crossing the goal throws the chaser upward at a random 20 to 25.
            pVelocity.y = Random.Range(20f, 25f);
        }
    }

    //ジャンプイベント
    void jump()
    {
        // Only sets flags. gravityUpdate applies the impulse on the next LateUpdate.
        if (jumpCount < maxJumpCount)
        {
            isJump = true;
            isHighJump = true;
            highJumpTime = 0;
        }
        else
        {
            flying();
        }
    }

    void jumpEnd()
    {
        isHighJump = false;
        isFlying = false;
        gravity = Physics.gravity.y;
        // The Jump animation is turned on only if the chaser is still in the air when the jump
        // point expires.
        if (isSky)
        {
            animator.SetBool("Jump", true);
        }
    }

    void flying()
    {
        isFlying = true;
    }

    //重力関係
    void gravityUpdate()
    {
        if (cController.isGrounded)
        {
            // Runs once, on the first grounded frame after being airborne. It resets the jump
            // count, gravity and vertical speed.
            if (isSky)
            {
                isSky = false;
                isFlying = false;

                animator.SetBool("Jump", false);
                animator.SetBool("Dash", true);

                gravity = Physics.gravity.y;
                jumpCount = 0;

                //敵ジャンプ中の着地なら
                if (isEnemyClash)
                {
                    isEnemyClash = false;
                    pVelocity.y = jumpPow;
                }
                else
                {
                    pVelocity.y = 0;
                }
            }
        }
        else
        {
            if (!isSky)
            {
                // Walking off an edge clears any downward speed, so the fall starts from rest.
                isSky = true;
                animator.SetBool("Dash", false);
                animator.SetBool("Jump", true);
                if (pVelocity.y < 0)
                {
                    pVelocity.y = 0;
                }
            }
        }

        //上昇
        if (isJump)
        {
            // isJump is used up in one frame, so each jump gives one impulse and one count.
            isJump = false;
            pVelocity.y = jumpPow;
            jumpCount++;
        }
        //アクションボタンを押してる時だけ高い
        if (isHighJump)
        {
            highJumpTime += Time.deltaTime;
            if (highJumpTime < highJumpTimeLimit)
            {
                pVelocity.y += highJumpPow * Time.deltaTime;
            }
            else
            {
                // When the boost window ends, the chaser moves straight into a glide.
                isHighJump = false;
                flying();
            }
        }

        //滑空する。
        if (isFlying)
        {
            // Physics.gravity.y is negative, so this moves gravity toward zero and caps it at g/4.
            // With g = -9.81, gravity rises from -9.81 to -2.45 in about 0.75 s.
            gravity -= Physics.gravity.y * Time.deltaTime;
            if (gravity > (Physics.gravity.y / 4.0f))
            {
                gravity = (Physics.gravity.y / 4.0f);
            }
        }

        //重力
        pVelocity.y += gravity * Time.deltaTime;  

        // Limits the fall speed to 35.
        if (pVelocity.y < gravityLimit)
        {
            pVelocity.y = gravityLimit;
        }
    }

    void dashUpdate()
    {
        // The acceleration is 3 plus 30 times the gap to the target x, which is the player's x
        // minus chaseDist. A chaser 1 unit short of the target accelerates at 33, and one 1 unit
        // past it slows at 27.
        pVelocity.x = pVelocity.x + (dashSpeed +  ((PlayerCharacter._playerCharacter.transform.position.x - chaseDist) - transform.position.x) * 30)* Time.deltaTime;
        // Clamped to 0 to 8, so the chaser never moves backward.
        if (pVelocity.x > dashSpeedLimit)
        {
            pVelocity.x = dashSpeedLimit;
        }
        else if (pVelocity.x < 0) {
            pVelocity.x = 0;
        }

        if (!PlayerCharacter._playerCharacter.isPlay)
        {
            // When the player is not playing, the chaser runs at a fixed 7, so the animation speed
            // becomes 7/8 = 0.875.
            pVelocity.x = 7;
        }

        dashSpeedPar = pVelocity.x/dashSpeedLimit;
        animator.SetFloat("DashSpeed", dashSpeedPar);
    }
    
    void playerMove()
    {
        cController.Move(pVelocity * Time.deltaTime);
    }

    //海に落ちたとき
    void playerSeaFall()
    {  
        if(isVisible)
            Instantiate((GameObject)Resources.Load("Effects/Splash"), new Vector3(transform.position.x, 0.0f, transform.position.z), Quaternion.Euler(Vector3.zero));

        if (PlayerCharacter._playerCharacter.isPlay)
        {
            // During play, the chaser leaves the list before it is destroyed, so the list holds no
            // destroyed objects.
            chaseCharaList.Remove(gameObject);
            Destroy(gameObject);
        }
        else
        {
            isEnd = true;
            animator.SetBool("Jump", false);
            animator.SetFloat("DashSpeed", 0);
            animator.speed = 0.5f;
            animator.SetBool("Dash", true);

            Vector3 playerPos = PlayerCharacter._playerCharacter.transform.position;
            // Places the chaser ahead of the player, 1.2 to 30 on x and 3 below to 28 beyond on z,
            // sunk to -1.5 and facing a random direction.
            transform.position = new Vector3(playerPos.x + Random.Range(1.2f, 30.0f), -1.5f, Random.Range(-2, 30) + playerPos.z - 1);
            transform.rotation = Quaternion.AngleAxis(Random.Range(0, 180), Vector3.up);
            transform.localScale = Vector3.one;
            skinMesh.sharedMesh = endMesh;

            // After a random delay of 0.6 to 2 s, the chaser rises to -0.38, and endFloat then
            // starts the bobbing.
            iTween.MoveTo(gameObject, iTween.Hash("y", -0.38f, "time", 0.8f, "delay", Random.Range(0.6f, 2.0f),
                "oncompletetarget", gameObject, "oncomplete", "endFloat",
                "easetype", iTween.EaseType.easeInOutCubic));
        }
    }
    void endFloat()
    {
        // Bobs forever between about -0.38 and -0.23, taking 2 s each way.
        iTween.MoveTo(gameObject, iTween.Hash("y", -0.23f, "time", 2, "looptype", iTween.LoopType.pingPong,
                "easetype", iTween.EaseType.easeInOutCubic));
    }
}
