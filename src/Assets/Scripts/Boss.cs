/*
 * Runs a boss that rises beside the player and then trails it each late update, breaking stage
 * blocks and clashing with enemies it touches until it hits a BossEndArea trigger. init must be
 * called first: it sets the master's boss-event flag, places the boss and starts an iTween rise
 * whose completion calls go, which turns following on. bossEndEvent turns following off and shakes
 * the boss; its completion, bossEndComplete, clears the flag and lets the boss drop under gravity.
 */
using UnityEngine;

public class Boss : MonoBehaviour {

    PlayerCharacter pChara;

    public Transform    pCharaObj;
    public GameObject   mouthObj;

    public Transform    messageTarget;

    /// <summary>
    /// Offset from the player that the boss follows: 8 units along negative x.
    /// </summary>
    Vector3 camPos = new Vector3(-8f,0,0);

    bool isStart = false;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    void LateUpdate() {
        if( isStart ) {
            // The Lerp factor of deltaTime * 10 closes about a sixth of the gap each frame at 60
            // fps (10 / 60 ≈ 0.167).
            transform.position = Vector3.Lerp(transform.position, pCharaObj.position + camPos, Time.deltaTime * 10f);
        }
    }

    public void init(Transform player) {

        MainGame_Master._mainGame_Master.isBossEvent = true;

        pCharaObj = player;
        pChara = player.GetComponent<PlayerCharacter>();

        transform.position = pCharaObj.transform.position + new Vector3(-5f, -5f, 0);
        // Moves the boss up one level, under its parent's parent, so it no longer moves with its
        // original parent.
        transform.parent = transform.parent.parent;
        mouthObj.SetActive(false);
        gameObject.SetActive(true);

        iTween.MoveTo(gameObject,iTween.Hash(
            "y", pCharaObj.position.y,
            "time", 1,
            "easetype", iTween.EaseType.easeOutBack,
            "oncompletetarget", gameObject,
            "oncomplete", "go"));

        // SE再生
        Sound.playSE("Sounds/SE_Sea");
    }

    void go() {

        GameMainUIPanel._gameMainUIPanel.setMessage(messageTarget, "ステージが\nとってもうまいぴよ♪", 3f);
        mouthObj.SetActive(true);

        // SE再生
        Sound.playSE("Sounds/SE_GetStrongItem");

        pChara.sos();

        isStart = true;
    }

    // ----------------------------

    void OnTriggerEnter(Collider collisionInfo) {

        // ステージブロックに当たったら
        if (collisionInfo.tag == "StageBlock") {
            collisionInfo.GetComponent<StageBlock>().brake();
        }

        // 敵に当たったら
        if (collisionInfo.tag == "Enemy") {
            collisionInfo.GetComponent<Enemy>().clash();
        }

        // イベント終了判定に当たったら
        if( collisionInfo.tag == "BossEndArea") {

            this.bossEndEvent();
        }
    }

    void bossEndEvent() {

        isStart = false;

        GetComponent<Collider>().enabled = false;
        mouthObj.SetActive(false);

        GameMainUIPanel._gameMainUIPanel.setMessage(messageTarget, "もうおしまいピヨ・・・",2f);

        iTween.ShakePosition(gameObject, iTween.Hash(
            "y",        0.4f,
            "time",     0.7f,
            "oncompletetarget", gameObject,
            "oncomplete","bossEndComplete"));
    }

    void bossEndComplete() {

        MainGame_Master._mainGame_Master.isBossEvent = false;

        GetComponent<Rigidbody>().useGravity = true;
        // Random.Range with int arguments excludes the maximum, so the spin on z is a whole number
        // from -3 to 2.
        GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-3,3));
    }

}
