/*
 * Drives the player runner. Each frame Update applies gravity and jump state in gravityUpdate,
 * adds forward speed in dashUpdate while isPlay is set, then moves the CharacterController by
 * pVelocity, and LateUpdate places the shadow while airborne. Input arrives through jump (tap) and
 * jumpEnd (release): these only raise flags such as isJump, isHighJump and isFlying, which
 * gravityUpdate consumes, so jumpCount and the flight state are shared between them. Trigger and
 * collider callbacks lead to clearing, damage, sea falls, enemy bounces, chase-character spawns
 * and a tutorial whose own flags gate input. The public init with stats creates the dust and float
 * effects that landing, flying and game-over code use, and the static _playerCharacter holds the
 * live instance from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//プレイヤーキャラクター

public class PlayerCharacter : MonoBehaviour{
	/// <summary>
	/// A tap starts a jump while jumpCount is below this; at or above it the tap turns into flying
	/// instead.
	/// </summary>
	const int maxJumpCount = 2;
	/// <summary>
	/// Raycast mask selecting physics layer 8 only, used by the shadow probe.
	/// </summary>
	const int rayMask = 1 << 8;
	/// <summary>
	/// Cap on the shared ChaseCharacter.chaseCharaList size; at the cap setChaseCharacter spawns
	/// nothing.
	/// </summary>
	const int maxChaseCount = 8;
	//インスタンス
	public static PlayerCharacter _playerCharacter;

	public CharacterController cController;
	public Transform rotate,scale,center;
	public Animator animator;

	//プレイヤー操作
	public bool isPlay;
	//ジャンプ状態
	public bool isSky;
    /// <summary>
    /// isJump and isHighJump are raised by jump and consumed by gravityUpdate; isEnemyClash makes
    /// the next landing skip zeroing vertical speed.
    /// </summary>
    public bool isJump, isHighJump, isFlying,isEnemyClash;
	public bool isSOS;
	/// <summary>
	/// Velocity in units per second, changed by gravityUpdate and dashUpdate before playerMove
	/// applies it each frame.
	/// </summary>
	public Vector3 pVelocity;
	//通常移動
	public float jumpPow = 10f;
	//長押し移動
	public float highJumpPow;
	public float highJumpTime;
	public float highJumpTimeLimit = 0.3f;
	//重力
	public float gravity,gravityLimit;
	/// <summary>
	/// Increased by gravityUpdate when it consumes isJump, reset to 0 on landing.
	/// </summary>
	public int jumpCount;
	public float flyingPow; //落下速度
							//ダッシュ
	public float dashSpeedLimit = 8f;
	public float dashSpeed = 5f;
	/// <summary>
	/// Ratio pVelocity.x / dashSpeedLimit, e.g. 4 / 8 = 0.5, which drives the DashSpeed animator
	/// value and the dust alpha (0.5 × 0.45 = 0.225).
	/// </summary>
	private float dashSpeedPar;
	private ParticleSystem dashEffect;
	//浮遊
	private GameObject flyEffectObj;

    public bool roll_X, roll_Y, roll_Z;
	private Vector3 rollAngle;
	public Transform[] rollY_ObjList;
    public float rollSpeed;

    public bool isPropera;
    public GameObject[] properaEffectList;
    public Transform[] swingY_ObjList;
    public bool isSwingType2;
    private float swingTime;
    public float swingSpeed;
    public float swingSpan;
    public float swingNeutral;
	public Transform shimagoroOption;
	public GameObject tengikuOption;
	public Material material;
	public Transform shadow;
	//移動型生成オブジェクト
	private Object jumpPointObj;
	private JumpPoint jumpPoint;
	//チェイスキャラ
	private Vector3 chaseStartPos;
	private Object chaseCharaObj;
	public int characterIndex {get; private set;}
    //チュートリアル
    public bool isTutorialPauseWait;
    public bool isTutorial{get;set;}
	private bool isTutorialTap,isTutorialDash,isTutorialJump,isTutorialHighJump,isTutorialFlying,isTutorialFlyingFirst,isTutorialCoin,isTutorialBokan;
	//オリジナルボイス指定キャラ
	readonly int[] originalJumpIndexList = new int[] { 10,12,20,23,28,30,31,36,42};
	readonly int[] originalFlyingIndexList = new int[] { 40 };
	readonly int[] originalRunIndexList = new int[] { 22};
	readonly int[] originalJumpEffectList = new int[] { 36};
	string jumpSE = "Sounds/SE_Jump";
	string flyingSE = "Sounds/SE_Jump_Flying";
	string runSE = "Sounds/SE_Run";
	string jumpEffect = "Effects/JumpEffect";
	bool isOriginalRunSE;

	/// <summary>
	/// Resets the shared chase list, so the cap check in setChaseCharacter counts from zero again.
	/// </summary>
	void initChaseChara(){
		ChaseCharacter.chaseCharaList = new List<GameObject> ();
		chaseCharaObj = Resources.Load ("Character/ChaseCharacter");
		chaseStartPos = Vector3.zero;
	}
	/// <summary>
	/// Publishes this instance before any Start runs; OnDestroy clears it.
	/// </summary>
	void Awake(){
		_playerCharacter = this;
	}

    // Use this for initialization
    void Start () {	
		init ();
		initChaseChara ();
	}
	/// <summary>
	/// Sets the pre-game Roll animation and starts airborne, so the first ground contact runs the
	/// landing branch in gravityUpdate; it also whitens the material, drops the reference, and
	/// caches the JumpPoint prefab and the scale animator.
	/// </summary>
	void init(){
		material.color = Color.white;
		material = null;
		animator.SetBool ("Roll", true);
		gravity = Physics.gravity.y;
		isSky = true;
		jumpPointObj = Resources.Load ("GameField/JumpPoint");
		scaleAnim = scale.GetComponent<Animator>();
	}
	/// <summary>
	/// Applies per-character stats, picks the roll axis, swaps in character-specific sound and
	/// effect paths, and creates the dust and float effects as children; those effect fields stay
	/// null until this runs.
	/// </summary>
	public void init(int characterIndex, float dashSpeed, float dashSpeedLimit,
        float jumpPow, float highJumpPow, float highJumpTimeLimit, float flyingPow, float gravityLimit) {
		this.characterIndex = characterIndex;
		this.dashSpeed = dashSpeed;
		this.dashSpeedLimit = dashSpeedLimit;
		this.jumpPow = jumpPow;
		this.highJumpPow = highJumpPow;
		this.highJumpTimeLimit = highJumpTimeLimit;
		this.flyingPow = flyingPow;
		this.gravityLimit = gravityLimit;
		// Flags are checked X, Y, Z in turn, so the last true one wins; with none set the axis
		// stays Vector3.up.
		if (rollY_ObjList.Length > 0) {
            rollAngle = Vector3.up;
			if (roll_X) {rollAngle = Vector3.right;}
			if (roll_Y) { rollAngle = Vector3.up;}
			if (roll_Z) {rollAngle = Vector3.forward;}
        }
		foreach(int index in originalJumpIndexList){
			if (characterIndex == index) {
				// Builds a digit suffix from the index, e.g. 12 gives "0", "1", "2" and the path
				// becomes Sounds/SE_Jump012.
				jumpSE+=(index/100).ToString()+(index/10).ToString()+(index%10).ToString();
				break;
			}
		}
		foreach(int index in originalFlyingIndexList){
			if (characterIndex == index){
				flyingSE+=(index/100).ToString()+(index/10).ToString()+(index%10).ToString();
				break;
			}
		}
		foreach(int index in originalRunIndexList){
			if (characterIndex == index){
				// Only these characters loop a run sound; the landing and dash-stop logic check
				// this flag.
				isOriginalRunSE = true;
				runSE+=(index/100).ToString()+(index/10).ToString()+(index%10).ToString();
				break;
			}
		}
		foreach(int index in originalJumpEffectList){
			if (characterIndex == index){
				jumpEffect+=(index/100).ToString()+(index/10).ToString()+(index%10).ToString();
				break;
			}
		}

		//エフェクト初期化
		GameObject dust = Instantiate ((GameObject)Resources.Load ("Effects/DashSmoke"));
		dust.transform.parent = this.transform;
		dust.transform.localPosition = new Vector3 (-0.46f,0.4f, 0);
		dashEffect = dust.GetComponent<ParticleSystem>();
		//浮遊エフェクト
		flyEffectObj = Instantiate ((GameObject)Resources.Load ("Effects/FlyEffect"));
		flyEffectObj.transform.parent = this.transform;
		flyEffectObj.transform.localPosition = new Vector3 (-0.42f,1.3f, 0);
		flyEffectObj.transform.rotation = Quaternion.Euler (new Vector3 (-58, -90,0));
		flyEffectObj.SetActive (false);
	}


	//プレイ開始
	public void playStart(){
		if(isTutorial){
			GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialPlayMessage"),5);
		}
		// Enables dashUpdate and the in-play handling of landing and takeoff.
		isPlay = true;
		animator.SetBool ("Dash",true);

	}

	public void playStop(){
		isPlay = false;
	}
	/// <summary>
	/// Order matters: gravityUpdate and dashUpdate settle pVelocity before playerMove applies it,
	/// and the cosmetic rotations follow.
	/// </summary>
	void Update () {
		gravityUpdate ();
		if (isPlay) {
			dashUpdate ();
		}
		playerMove ();
		//アニメーション
		if (rollY_ObjList.Length > 0) {
			foreach (Transform rolly in rollY_ObjList) {									
				rolly.Rotate (rollAngle * rollSpeed * Time.deltaTime);
            }
		}
		if (shimagoroOption != null) {
			// Grows with distance: scale 1 at x = 0, 2 at x = 40.
			shimagoroOption.localScale = Vector3.one + Vector3.one*this.transform.position.x / 40;

		}

		//スイング
		if (swingY_ObjList.Length > 0) {
            swingTime += Time.deltaTime;
            for(int i = 0; i < swingY_ObjList.Length; i++){
				// In type 2, even indices swing one way and odd indices mirror them; otherwise all
				// swing alike.
				float muki;
                if (isSwingType2){
					if(i%2 == 0){
						muki = 1;
					}else{
						muki = - 1;
					}
                }else{
					muki = 1;
				}
                // X angle = muki × (swingNeutral + swingSpan × sin(swingTime × swingSpeed)),
                // keeping the current Y and Z; swingSpeed is 5 after landing and 30 after takeoff.
                Quaternion tmpRotate = Quaternion.Euler(new Vector3(swingNeutral*muki + (swingSpan*muki * Mathf.Sin(swingTime * swingSpeed)),swingY_ObjList[i].localRotation.eulerAngles.y,swingY_ObjList[i].localRotation.eulerAngles.z));
                swingY_ObjList[i].localRotation = tmpRotate;
            }
        }
    }

	/// <summary>
	/// Runs after the frame's Move so the shadow follows the final position; on landing
	/// gravityUpdate parks the shadow instead.
	/// </summary>
	void LateUpdate(){
		if (isSky) {
			shadowCheck ();
		}
	}
	void shadowCheck(){
		RaycastHit hit = new RaycastHit ();
		// Casts from 0.1 above the body straight down, no farther than the current height.
		if (Physics.Raycast (transform.position + new Vector3 (0, 0.1f, 0), Vector3.down, out hit, transform.position.y, rayMask)) {
			shadow.position = hit.point;
			// Shrinks with height and floors at 0.2: distance 2 gives 0.3, distance 4 would give
			// 0.1 and is raised to 0.2.
			float shadowsize = 0.5f - hit.distance / 10;
			if (shadowsize < 0.2f) {
				shadowsize = 0.2f;
			}
			shadow.localScale = Vector3.one * shadowsize;
		} else {
			// With nothing hit, the shadow sits just above y = 0 at minimum size.
			shadow.position = new Vector3 (transform.position.x, 0.02f, 0);
			shadow.localScale = Vector3.one * 0.2f;
		}
	}
	//重力のUpdate
	void gravityUpdate(){
		if (cController.isGrounded) {
			// Landing branch, taken once per touchdown because isSky is cleared here: resets
			// animation, effects, gravity and jumpCount.
			if (isSky) {				
				shadow.localPosition = Vector3.zero;
				shadow.localScale = Vector3.one*0.5f;
				MainGame_Master._mainGame_Master.setIsLand(true);
				isSky = false;
				isFlying = false;
				Sound.stopLoopSE();
				if(isOriginalRunSE && isPlay){
					Sound.playLoopSE(runSE);
				}
				animator.SetBool ("Jump", false);
				animator.SetBool ("Flying", false);
				animator.SetBool ("Dash", true);
				if (!isSOS) {
					flyEffectObj.SetActive (false);
				}
				gravity = Physics.gravity.y;
				jumpCount = 0;
				//地上にいる時の処理
				if (isPlay) {					
					// During play an enemy bounce just clears its flag; otherwise vertical speed
					// is zeroed and the landing squash plays.
					if (isEnemyClash) {
						isEnemyClash = false;
					} else {
						pVelocity.y = 0;
						jumpScaleAnim (0.16f);
					}
					Sound.playSE (flyingSE);
				} else {
					// Before play, the first touchdown ends the roll and tells the ready panel the
					// character has landed.
					animator.SetBool ("Roll", false);
					animator.SetBool ("Dash", true);
					GameStartReadyPanel._GameStartReadyPanel.charaLandStart ();
				}
				if (tengikuOption != null) {
					iTween.Stop (tengikuOption);
					iTween.ScaleTo (tengikuOption, iTween.Hash ("scale", Vector3.zero, "time", 0.25f, "islocal", true));
				}
                if (isPropera){
                    rollSpeed = 300;
                    foreach(GameObject properaEffect in properaEffectList){
                        properaEffect.SetActive(false);
                    }
                }
                if (swingY_ObjList.Length > 0){
                    swingSpeed = 5;
                }

				if (dashSpeedPar >= 1) {
					dashEffect.startColor = new Color(1,1,1,0.45f);
				}
			}
			// Dust alpha follows dash speed below full speed; at full speed the 0.45 alpha set on
			// landing stays.
			if (dashSpeedPar < 1) {
				Debug.Log("DashEffectColor:"+(dashSpeedPar*100).ToString()+"%");
				dashEffect.startColor = new Color(1,1,1,dashSpeedPar*0.45f);
			}
		} else {

			MainGame_Master._mainGame_Master.setIsLand(false);
			//空中にいる時の処理
			if (!isSky && isPlay) {
				// Takeoff branch, only during play. While grounded pVelocity.y keeps gathering
				// gravity down to gravityLimit, so a downward value is cleared to start the fall
				// from zero.
				isSky = true;
				animator.SetBool ("Dash", false);
				animator.SetBool ("Jump", true);
				if (pVelocity.y < 0) {
					pVelocity.y = 0;
				}
               if (isPropera){
                    rollSpeed = 1200;
                    foreach(GameObject properaEffect in properaEffectList){
                        properaEffect.SetActive(true);
                    }
                }
                if (swingY_ObjList.Length > 0){
                    swingSpeed = 30;
                }
				dashEffect.startColor = new Color(1,1,1,0);
			}
		}
		//ジャンプ中の処理
		if (isJump) {
			// Consumes the tap from jump and sets vertical speed outright, so a mid-air jump
			// ignores the current fall speed.
			isJump = false;
			pVelocity.y = jumpPow;
			Sound.stopLoopSE();
			jumpCount += 1;
			// The second jump adds a random 720-degree spin about Y or Z, either direction, eased
			// over 0.7 s.
			if (jumpCount == 2) {
				int muki = Random.Range(0,4);
				Vector3 rot = Vector3.zero;
					switch(muki){
					case 0:
						rot = new Vector3 (0, 720, 0);
						break;
					case 1:
						rot = new Vector3 (0, -720, 0);
						break;
					case 2:
						rot = new Vector3 (0, 0, 720);
						break;
					case 3:
						rot = new Vector3 (0, 0, -720);
						break;
					default:break;
				}
				iTween.RotateTo(rotate.gameObject,iTween.Hash("rotation",rot,"time",0.7f,"islocal",true,"easetype",iTween.EaseType.easeOutCubic));
			}
		}
		if (isHighJump) {
			// While held, adds highJumpPow per second until highJumpTimeLimit (0.3 s by default),
			// then floating starts by itself; jumpEnd clears isHighJump on release.
			highJumpTime += Time.deltaTime;
			if (jumpPoint != null) {
				jumpPoint.addJumpingTime (Time.deltaTime);
			}
			if(highJumpTime < highJumpTimeLimit ) {
				pVelocity.y += highJumpPow * Time.deltaTime;
			}else{
				isHighJump = false;
				flying ();
			}
		}

		if (isFlying) {
			if (jumpPoint != null) {
				jumpPoint.addJumpingTime (Time.deltaTime);

			}
			// Floating eases gravity toward zero and caps it at a quarter: with gravity -9.81 it
			// rises 9.81 per second and stops at about -2.45.
			gravity -= Physics.gravity.y * Time.deltaTime;
			if (gravity > Physics.gravity.y / 4) {
				gravity = Physics.gravity.y / 4;
			}
		}
		// gravityLimit is a floor on vertical speed, so falls never get faster than it.
		pVelocity.y += gravity * Time.deltaTime;
		if (pVelocity.y < gravityLimit) {
			pVelocity.y = gravityLimit;
		}
	}

	//前にダッシュ
	void dashUpdate(){
		// Accelerates at dashSpeed per second up to dashSpeedLimit; with 5 and 8, the cap is
		// reached 1.6 s from rest.
		pVelocity.x += dashSpeed * Time.deltaTime;
		if (pVelocity.x > dashSpeedLimit) {
			pVelocity.x = dashSpeedLimit;
		}
		// An x equal to the last moving frame's means the controller is blocked: run animation,
		// dust and run loop stop until x changes again.
		if (tmpPosX == transform.position.x) {
			animator.SetFloat ("DashSpeed",0);
			dashEffect.startColor = new Color(1,1,1,0);
			if(isOriginalRunSE && !isSky){
				Sound.stopLoopSE();
			}
			isDashStop = true;
		} else {
			if(isDashStop){
				isDashStop = false;
				if(isOriginalRunSE){
					Sound.playLoopSE(runSE);
				}

			}
			tmpPosX = transform.position.x;
			dashSpeedPar = (pVelocity.x / dashSpeedLimit);
			animator.SetFloat ("DashSpeed",dashSpeedPar);
		}
	}
	float tmpPosX;
	bool isDashStop;



		
	//プレイヤー移動
	void playerMove(){
		// Move takes a displacement, so velocity is scaled by frame time here.
		cController.Move (pVelocity * Time.deltaTime);

	}


	//ジャンプ/着地演出（縦に潰れて横に戻る）
	Animator scaleAnim;
	void jumpScaleAnim(float time){
		// Spawns the jump effect, whose path init may have made character-specific, at the feet
		// and triggers the squash when a scale animator exists.
		Instantiate((GameObject)Resources.Load(jumpEffect),transform.position,Quaternion.Euler(new Vector3(-90,0,0)));
		if(scaleAnim != null){
			scaleAnim.SetTrigger ("scale");
		}
	}
	//スケールを元に戻す
	void backScale(){
		iTween.ScaleTo (scale.gameObject,iTween.Hash("scale",Vector3.one,"time",0.16f,"islocal",true,"easetype",iTween.EaseType.easeOutBack));
	}



	//移動タップイベント
	public void jump () {
		// Tutorial taps are dropped during the short post-pause wait and until a lesson sets
		// isTutorialTap; a tap while time is slowed resumes the tutorial first.
		if(isTutorial){
			if(isTutorialPauseWait) return;
			if (Time.timeScale != 1) {
				
				GameMainUIPanel._gameMainUIPanel.tutorialRestart ();
			}
			if (isTutorialTap) {
                // In the single-jump lesson each tap counts twice: tap one makes jumpCount 1, the
                // jump makes it 2, and tap two makes 3, so it neither jumps nor floats.
                if (isTutorialJump) {
				    jumpCount += 1;	
				}
			} else {
				return;
			}
		}
		// Only raises flags; gravityUpdate applies the jump next frame. The JumpPoint spawned here
		// gets airtime added while held or floating.
		if (jumpCount < maxJumpCount) {
			jumpPoint = ((GameObject)GameObject.Instantiate(jumpPointObj,transform.position,Quaternion.Euler(Vector3.zero))).GetComponent<JumpPoint>();
			if(!isSky){jumpScaleAnim(0.12f);}
			isJump = true;
			isHighJump = true;
			highJumpTime = 0;
			Sound.playSE (jumpSE);
		}else{
			if(!isTutorialJump)
			flying ();
		}
	}

	//移動終了イベント



	public void jumpEnd () {
		// In the first float lesson, release does not end the float; the tutorial pauses and asks
		// the player to keep holding.
		if(isTutorial && isTutorialFlyingFirst){
			GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialMoreFly"),999);
			GameMainUIPanel._gameMainUIPanel.tutorialPause ();
			return;
		}
		// Release ends both the hold boost and floating and restores full gravity.
		isHighJump = false;
		isFlying = false;
		Sound.stopLoopSE();
		gravity = Physics.gravity.y;
		animator.SetBool ("Flying", false);
		if (!isSOS) {
			flyEffectObj.SetActive (false);
		}
		if (isSky) {
			animator.SetBool ("Jump", true);
		}
		if (tengikuOption != null) {
			iTween.Stop (tengikuOption);
			iTween.ScaleTo (tengikuOption, iTween.Hash ("scale", Vector3.zero, "time", 0.25f, "islocal", true));
		}
	}

	//浮遊
	public void flying(){
		// Tutorial floating stays locked until getCoinTutorialMessage sets isTutorialFlying.
		if (isTutorial) {
            if (!isTutorialFlying) {
                return;
            }
        }
		isFlying = true;
		Sound.playLoopSE(flyingSE);
		animator.SetBool ("Jump", false);
		// Characters with tengikuOption keep the Jump pose and scale that object in instead of
		// using the Flying animation.
		if(tengikuOption == null){
			animator.SetBool ("Flying", true);
		}else{
			animator.SetBool ("Jump",true);
		}

		flyEffectObj.SetActive (true);
		if (tengikuOption != null) {
			iTween.Stop (tengikuOption);
			iTween.ScaleTo (tengikuOption, iTween.Hash ("scale", Vector3.one, "time", 0.25f, "islocal", true));
		}
	}

	//SOSエフェクト表示
	public void sos(){
		isSOS = true;
		flyEffectObj.SetActive (true);
	}
	//SOSエフェクト終了
	public void offSos(){
		isSOS = false;
		flyEffectObj.SetActive (false);
	}
	void OnControllerColliderHit(ControllerColliderHit hit){
		if (isPlay) {
			string hittag = hit.gameObject.tag;
			if (hittag == "Enemy") {
				// Hands enemyClash and playerDamage to the enemy's hitEvent as callbacks.
				hit.transform.GetComponent<Enemy> ().hitEvent (transform, this.enemyClash, playerDamage);

			}
			if (hittag == "Boss") {
				playerDamage ();
			}
		}
	}

	void OnTriggerEnter (Collider hit) {
		string hittag = hit.gameObject.tag;
		// Gameplay tags act only during play; tutorial tags below are handled whatever isPlay is.
		if (isPlay) {
			if(hittag == "Goal"){
				playerClear();
			}
			if(hittag == "BossEvent"){
				hit.transform.GetComponent<BossEventArea>().bossEvent(this.transform);
			}
			if (hittag == "Boss") {
				playerDamage ();

			}
			if (hittag == "Sea") {
				playerSeaFall ();
			}
			if (hittag == "FieldSet") {
				// Stage 15 spawns no chase characters.
				if(MainGame_Master.getStageIndex() == 15){return;}
				Vector3 pos = transform.position;
				// The first FieldSet only records the spot; each later one spawns a chaser at the
				// recorded spot and records the current one.
				if (chaseStartPos == Vector3.zero) {
					chaseStartPos = pos;
				} else {
					setChaseCharacter (pos);
				}
			}
		}
		if(isTutorial){
			if(hittag == "TutorialJump"){
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialJump"),999);
				GameMainUIPanel._gameMainUIPanel.tutorialPause(rotate, Vector3.right*3,2);
				StartCoroutine ("tutorialTouchPauseWait",1f);
                isTutorialJump = true;
                isTutorialTap = true;

            }
			if(hittag == "TutorialJumpPow"){
				if(!isTutorialHighJump){
					GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialLongJump"),999);
					GameMainUIPanel._gameMainUIPanel.tutorialPause(rotate,new Vector3(2,3,0), 1);
					StartCoroutine ("tutorialTouchPauseWait",1f);
				}else{
					GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialMoreLongPress"),999);

				}
			}
			if(hittag == "Coin"){
				if(isTutorialCoin){
					
				}else{
					isTutorialCoin = true;
					StartCoroutine("getCoinTutorialMessage");
				}
			}
			if(hittag == "TutorialFlyingJump"){
				hit.gameObject.SetActive(false);
				isTutorialTap = true;
				isTutorialFlyingFirst = true;
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialFlying"),999);
				GameMainUIPanel._gameMainUIPanel.tutorialPause();
				StartCoroutine("tutorialTouchPauseWait",1f);
			}
			if(hittag == "TutorialFlyingEnd"){
				hit.gameObject.SetActive(false);
				isTutorialFlyingFirst = false;
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialFlyingClear"),2);

			}
			if (hittag == "TutorialFlyingFall"){
				hit.gameObject.SetActive(false);
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialFlyingFail"),3);
			}
			if(hittag == "TutorialFirstJump"){
				hit.gameObject.SetActive(false);
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialFirstJump"),999);
			}
			if(hittag == "TutorialDoubleJump"){
				isTutorialJump = false;
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialDoubleJump"),999);
				GameMainUIPanel._gameMainUIPanel.tutorialPause();
				StartCoroutine("tutorialTouchPauseWait",1f);
				// Forces an upward speed of 21 for the double-jump lesson.
				pVelocity = new Vector3(pVelocity.x,21,0);

			}
			if (hittag == "TutorialEndMessage") {
				hit.gameObject.SetActive (false);
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialEndMessage"),3);
			}
			if (hittag == "Goal") {
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialGoalBonus"),3);
			}
		}
	}
	/// <summary>
	/// After 0.3 s shows the coin message and pauses, unlocking floating but blocking taps until a
	/// later lesson sets isTutorialTap.
	/// </summary>
	IEnumerator getCoinTutorialMessage(){
		yield return new WaitForSeconds (0.3f);
		GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialGetCoin"),999);
		GameMainUIPanel._gameMainUIPanel.tutorialCoinPause();
		isTutorialTap = false;
		isTutorialFlying = true;
		StartCoroutine("tutorialTouchPauseWait",1f);
	}
	//チュートリアルキャラ差し止め
	IEnumerator tutorialTouchPauseWait(float time){		
		isTutorialPauseWait = true;
		// WaitForSeconds counts scaled time, so scaling by timeScale gives about time real
		// seconds: at timeScale 0.5, 1 becomes 0.5 scaled seconds.
		yield return new WaitForSeconds(Time.timeScale*time);
		isTutorialPauseWait = false;
	}
	/// <summary>
	/// Leaving lesson areas completes them; leaving TutorialJumpPow marks the try, so re-entering
	/// shows the hold-longer message.
	/// </summary>
	void OnTriggerExit (Collider hit) {
		if (isTutorial) {
			string hittag = hit.gameObject.tag;
			if(hittag == "TutorialJump"){
				hit.gameObject.SetActive(false);
				GameMainUIPanel._gameMainUIPanel.setMessage(rotate,Localization.Get("TutorialJumpClear"),3);
			}
			if(hittag == "TutorialJumpPow"){
				isTutorialHighJump = true;
			}
			if(hittag == "TutorialJumpPowClear"){
				hit.gameObject.SetActive(false);
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get("TutorialLongJumpClear"),999);
				GameMainUIPanel._gameMainUIPanel.tutorialPause();
				StartCoroutine("tutorialTouchPauseWait",1f);
			}
			if(hittag == "TutorialDoubleJump"){
				hit.gameObject.SetActive(false);
				GameMainUIPanel._gameMainUIPanel.setMessage(rotate,Localization.Get("TutorialDoubleJumpClear"),3);
			}
		}
	}

	void setChaseCharacter(Vector3 playerPos){
		if (ChaseCharacter.chaseCharaList.Count < maxChaseCount) {
			// Spawns at chaseStartPos plus an integer x offset of 0 to 2 and z within ±1.5; at the
			// cap chaseStartPos keeps its old value.
			GameObject.Instantiate(chaseCharaObj,chaseStartPos + new Vector3(Random.Range(0,3),0,Random.Range(-1.5f,1.5f)),Quaternion.Euler(Vector3.zero));
				chaseStartPos = playerPos;
		}
	}
    //ゴール到達
	public void playerClear () {
		// Stops play and velocity, clears SOS and dust, turns the body sideways and reports the
		// clear with the tutorial flag.
		isPlay = false;
		pVelocity = Vector3.zero;
		animator.SetBool ("Jump", false);
		animator.SetBool ("Flying", false);
		animator.SetBool ("Dash", false);
		animator.SetTrigger ("Happy");
        offSos();
		dashEffect.gameObject.SetActive (false);
		iTween.Stop(rotate.gameObject);
		iTween.RotateTo(rotate.gameObject,iTween.Hash("rotation",new Vector3(0,90,0),"time",0.4f));
		MainGame_Master._mainGame_Master.gameClearEvent (isTutorial);
		Sound.stopLoopSE();
		Sound.playSE ("Sounds/SE_GetStrongItem");
	}
	public void enemyClash(bool isBossEndBokan){
		// Bounce speed is 1.8 × jumpPow with a spin in the boss-end case, jumpPow otherwise.
		isEnemyClash = true;
		if (isBossEndBokan) {
			pVelocity.y = jumpPow*1.8f;
			iTween.RotateAdd(rotate.gameObject,iTween.Hash("z",-720,"time",1,"easetype",iTween.EaseType.linear));
		}else{
			pVelocity.y = jumpPow;
		}

		// Spawns a JumpPoint flagged for jump-count reset with a preset 0.04 s airtime.
		jumpPoint = ((GameObject)GameObject.Instantiate(jumpPointObj,transform.position,Quaternion.Euler(Vector3.zero))).GetComponent<JumpPoint>();
		jumpPoint.isJumpCountReset = true;
		jumpPoint.jumpingTime = 0.04f;
		if (isTutorial) {
			if (!isTutorialBokan) {
				isTutorialBokan = true;
				GameMainUIPanel._gameMainUIPanel.setMessage(this.transform,Localization.Get ("TutorialEnemy"),999);
				GameMainUIPanel._gameMainUIPanel.tutorialPause(rotate,Vector3.right*1,1.5f);
				StartCoroutine ("tutorialTouchPauseWait",1f);
			}
		}
	}
	//プレイヤーダメージ
	public void playerDamage () {
		isPlay = false;
		// Launches straight up at 2.5 × jumpPow (25 for jumpPow 10); with play off, gravity still
		// applies but dashing stops.
		pVelocity = new Vector3 (0, jumpPow*2.5f,0);
		isJump = false;
		isHighJump = false;
		isFlying = false;
		highJumpTime = 0;
		animator.SetBool ("Jump", false);
		animator.SetBool ("Damage", true);
		dashEffect.gameObject.SetActive (false);
		Sound.stopLoopSE();
		Sound.playSE("Sounds/SE_HitEnemy");
		gameOver ();
	}


	void playerSeaFall(){
		isPlay = false;
		isJump = false;
		isHighJump = false;
		isFlying = false;
		highJumpTime = 0;
		// Zero gravity and velocity keep gravityUpdate from moving the body; it is set below the
		// surface and tweened up to y = -1.4.
		gravity = 0;
		pVelocity = Vector3.zero;
		Instantiate ((GameObject)Resources.Load ("Effects/Splash"),
			new Vector3(transform.position.x,0,transform.position.z),Quaternion.Euler(Vector3.zero));
		transform.position = new Vector3 (transform.position.x, -4.5f, transform.position.z);
		animator.SetBool ("Jump", false);
		animator.SetBool ("Flying", true);
		rotate.rotation = Quaternion.Euler (Vector3.up*90);

		iTween.MoveTo(gameObject,iTween.Hash("y",-1.4f,"time",0.5f,"easetype",iTween.EaseType.easeInOutBack));
		Sound.stopLoopSE();
		Sound.playSE ("Sounds/SE_Sea");
		gameOver ();
	}
	void gameOver(){
		// Shared end for damage and sea falls: hides the shadow, shows the SOS float effect and
		// notifies the game master.
		shadow.gameObject.SetActive (false);
		sos ();
		Sound.stopLoopSE();
		MainGame_Master._mainGame_Master.gameOverEvent ();
	}

	void OnDestroy(){
		// Clears the static instance so later callers see null.
		_playerCharacter = null;

	}
	
}
