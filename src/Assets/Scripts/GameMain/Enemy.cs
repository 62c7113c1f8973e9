/*
 * An enemy moved by a CharacterController with its own velocity, pVelocity. Ground enemies fall
 * under gravity and squash when they land. Sky enemies bob on a sine wave and move by velocity
 * only after being knocked out. The player side calls hitEvent, which uses the contact angle to
 * decide whether the player is hurt or the enemy is hit. lifeCheck then either knocks the enemy
 * back and re-arms it through reverse, or calls clash to launch it away. A live enemy that falls
 * into the sea sinks and becomes a bobbing sky enemy, while a knocked-out one is deactivated.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    
    const float skyEnemyFlySpanTime = 1.0f;  //空中の敵の上下時間差

    /// <summary>
    /// True while a ground enemy is airborne. Landing clears it and starts the squash animation.
    /// </summary>
    public bool isSky = true;

    const int maxJumpCount = 2;

    public bool isInvincibleEnemy;  //無敵の敵
    public bool isSkyEnemy;  //空中の敵

    public bool isBossBokan;    //ボコ
    public bool isBossDamage;   //ダメージのモーション中は操作ができない
    public bool isBossEnd;   //エンドロール用の敵

    float skyEnemyDefHeight;    //初期高さ
    /// <summary>
    /// The phase of the sine bob, advanced by floatSwingSpeed radians per second.
    /// </summary>
    float skyEnemyTime;         //上下時間

    public int life;
    public float highJumpTimeLimit = 0.3f;

    public float maxDashSpeed = 8; //ダッシュ移動距離制限
    public float dashSpeed = 5; //ダッシュ加速
    int enemyIndex; //自分の配列番号

    //キャラクターコントローラー
    public CharacterController cController;

    //キャラ回転
    public Transform rotate;
    public Transform scale;
    //キャラアニメーション//
    public Animator animator;

    public bool isJump;
    public bool isHighJump;
    public bool isFlying;
    public Vector3 pVelocity;
    public float gravity;
    public float gravityLimit;  //重力限界

    public int jumpCount;
    public float jumpPow;
    public float highJumpPow;
    public float highJumpTime;
    public float flyingPow;

    float floatSwingSpeed;       //揺れ速度
    float floatSwingY;      //縦揺れ幅
    float dashSpeedPar; //移動距離制限に対するダッシュの割合（アニメーション用）

    /// <summary>
    /// Stops hitEvent from acting twice on one contact. reverse and the boss-end branch clear it
    /// again.
    /// </summary>
    bool isHit; //ダブり防止
    bool isClash; //叩かれたか

	// Use this for initialization
	void Start () {
        init();
	}

    void init()
    {
        gravity = Physics.gravity.y;

        //空中の敵
        if (isSkyEnemy)
        {
            skyEnemyDefHeight = transform.position.y;
            floatSwingSpeed = 3;
            floatSwingY = 4;
        }
        else
        {
            floatSwingSpeed = 4;
            floatSwingY = 5;

            //ダッシュスタート
            playStart();
        }
    }

    //プレイヤーに対してのインデックスを教える
    public void characterIndexInit(int characterIndex)
    {
        enemyIndex = characterIndex;
    }

    public void playStart()
    {
        animator.SetBool("Roll",false);
        animator.SetBool("Dash", true);
    }
    //ゲーム終了
    public void playStop()
    {
        
    }
	// Update is called once per frame
	void Update () {
        gravityUpdate();

        // A sky enemy keeps its transform position until it is clashed. After that it moves by
        // velocity like the others.
        if (!isSkyEnemy || isClash)
        {
            playerMove();
        }
	}

    void gravityUpdate()
    {
        if (isSkyEnemy)
        {
            if (!isClash)
            {
                skyEnemyTime += Time.deltaTime * floatSwingSpeed;
                // y is the start height plus sin(t)/3, and t advances 3 rad/s, so the enemy bobs
                // ±0.33 units about every 2.1 s. z is forced to 0.
                transform.position = new Vector3(transform.position.x, skyEnemyDefHeight + Mathf.Sin(skyEnemyTime) / floatSwingY, 0);
            }
            else {
                // Once clashed, a sky enemy only gains gravity and has no ground check.
                pVelocity.y += gravity * Time.deltaTime;     
            }

        }else{
            //地面に着いたなら
            if (cController.isGrounded)
            {
                if (isSky)
                {
                    isSky = false;
                    isFlying = false;
                    jumpCount = 0;
                    pVelocity.y = 0;
                    jumpScaleAnim(0.18f);
                }
            }
            else
            {
                //空中から普通の敵に戻ることはない
                if (!isSky && life > 1)
                {
                    isSky = true;
                }
            }
            
            //重力
            pVelocity.y += gravity * Time.deltaTime;      
        }

        if (pVelocity.y < gravityLimit)
        {
            pVelocity.y = gravityLimit;
        }
    }

    //ダッシュ
    void dashUpdate()
    {

        pVelocity.x += dashSpeed * Time.deltaTime;

        if (pVelocity.x > maxDashSpeed)
        {
            pVelocity.x = maxDashSpeed;
        }
        dashSpeedPar = pVelocity.x / maxDashSpeed;
    }

    //プレイヤーの横移動
    void playerMove()
    {
        cController.Move(pVelocity * Time.deltaTime);
    }
    

    void jumpScaleAnim(float time)
    {
        // Squashes the enemy to (1.4, 0.6, 1.4) over the given time, then backScale springs it
        // back to normal size in 0.25 s.
        iTween.ScaleTo(scale.gameObject, iTween.Hash("scale", new Vector3(1.4f, 0.6f, 1.4f), "time", time, "islocal", true,
                "oncompletetarget", this.gameObject, "oncomplete", "backScale",
                "easetype", iTween.EaseType.easeOutCubic));
    }
    void backScale()
    {
        iTween.ScaleTo(scale.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "islocal", true,
                "easetype", iTween.EaseType.easeOutBack));
    }

    //プレイヤーにぶつかった時
    public void hitEvent(Transform player, System.Action<bool> enemyClash, System.Action playerDamage)
    {
        if (!isHit)
        {
            isHit = true;
            RaycastHit hit = new RaycastHit();
            float xPlayer = player.position.x - transform.position.x;
            float yPlayer = player.position.y - transform.position.y;
            float radian = Mathf.Atan2(yPlayer, xPlayer);
            float angle = radian * Mathf.Rad2Deg;
			// The cast to Vector2 drops z. The vector points from the player to the enemy.
			Vector2 enemyToPlayer = transform.position - player.position;
            // The angle between the enemy's down direction and that vector, doubled. A player
            // straight above gives 0, so the enemy is hit. A player level with the enemy gives 90
            // × 2 = 180, so the player is damaged. The cut-off is a raw angle of 82.5°.
            float hitAngle = Vector2.Angle(-transform.up, enemyToPlayer) * 2;

            //ダメージ判定
            if (isInvincibleEnemy || hitAngle >= 165)
            {
                playerDamage.Invoke();
            }
            else
            {
                lifeCheck();
                enemyClash.Invoke(isBossEnd);
            }
        }
    }

    //敵の生存判定
    void lifeCheck()
    {
        // Moves the enemy to layer 14 while it reels. reverse and the boss-end branch put it back
        // on layer 12.
        gameObject.layer = 14;

        life--;
        if (life <= 0)
        {
            // isBossDamage is set before clash runs, so clash picks the tumbling launch for this
            // enemy.
            if (isBossBokan)
            {
                isBossDamage = true;
                pVelocity.y = 3;
            }
            clash();
        }
        else
        {
            if (isBossEnd)
            {
                // An end-roll enemy with life left only squashes and can be hit again at once.
                jumpScaleAnim(0.3f);
                gameObject.layer = 12;
                isHit = false;
            }
            else
            {
                Vector3 rot = new Vector3(0, 0, 720);
                // Knocks the enemy forward and up while it spins 720° about z over 0.8 s. reverse
                // then stops it and re-arms hits.
                pVelocity = new Vector3(19.8f, 25, 0);

                iTween.RotateTo(rotate.gameObject, iTween.Hash("rotation", rot, "time", 0.8f,
                    "easetype", iTween.EaseType.easeOutBack,
                    "oncompletetarget", this.gameObject, "oncomplete", "reverse"));
            }
        }

        Sound.playSE("Sounds/SE_PushEnemy");
    }

    //海に落ちたか
    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.tag == "Sea")
        {
            if (!isClash)
            {
                // The splash and sound play only once the game has started. The enemy then sinks
                // to -1.2 in 0.6 s, and seaFloat turns it into a bob around that height.
                if (MainGame_Master._mainGame_Master.getIsGameStart())
                {
                    Instantiate((GameObject)Resources.Load("Effects/Splash"), new Vector3(transform.position.x, 0.0f, transform.position.z), Quaternion.Euler(Vector3.zero));
                    Sound.playSE("Sounds/SE_Sea");
                }
                skyEnemyDefHeight = -1.2f;
                pVelocity = Vector3.zero;
                iTween.MoveTo(this.gameObject, iTween.Hash("y", skyEnemyDefHeight, "time", 0.6f,
                    "oncompletetarget", this.gameObject, "oncomplete", "seaFloat"));
            }
            else
            {
                // A knocked-out enemy that reaches the sea is deactivated.
                this.gameObject.SetActive(false);
            }
        }
    }
    void seaFloat()
    {
        // From now on gravityUpdate bobs the enemy around -1.2, continuing from the current
        // skyEnemyTime, and Update no longer moves it by velocity.
        isSkyEnemy = true;
    }

    //敵としての死亡時
    public void clash()
    {
        // isClash makes sky enemies fall and be moved, and it sends a later sea contact down the
        // deactivate branch.
        isClash = true;

        if (isBossDamage)
        {
            iTween.RotateAdd(rotate.gameObject, iTween.Hash("rotation", new Vector3(Random.Range(-360, 360), Random.Range(-360, 360), Random.Range(-360, 360)), "time", 1));
            pVelocity = new Vector3(-5, 18, 0);
        }
        else
        {
            if (isBossEnd)
            {
                // Flies toward the camera with 1.5 times the offset to it, plus (8, 4, 0).
                pVelocity = (Camera.main.transform.position - transform.position) * 1.5f + new Vector3(8, 4, 0); ;
            }
            else
            {
                // Other enemies launch up at 20 and along z at -35.
                pVelocity = new Vector3(0, 20f, -35f);
            }

            Vector3 rot = new Vector3(45, 90, 0);

            iTween.RotateTo(rotate.gameObject, iTween.Hash("rotation", rot, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
            jumpScaleAnim(0.3f);
            iTween.RotateTo(rotate.gameObject, iTween.Hash("rotation", rot, "time", 0.4f,"easetype", iTween.EaseType.easeOutCubic));
        }

        //コイン出現判定
        if (UnityEngine.Random.Range(0, 20) == 0)
        {
            GameObject coin = (GameObject)Instantiate(Resources.Load("GameField/Coin"), transform.position + Vector3.up, Quaternion.Euler(Vector3.zero));
            coin.GetComponent<Coin>().getCoin();
        }
    }

    //喰らい判定の戻し
    void reverse()
    {
        // Called when the knock-back spin ends. It restores layer 12, allows hits again and stops
        // the enemy.
        gameObject.layer = 12;
        isHit = false;
        pVelocity = Vector3.zero;
    }
    
    //着地すると呼ばれる
    public void jumpEnd()
    {
        isHighJump = false;
        isFlying = false;
    }
}
