/*
 * Runs one stage block. At start it decides whether to show its fence by casting short rays on
 * layer 8 toward its neighbours. Afterwards the block can leave the stage once: brake knocks it
 * away, and eat pulls it toward a target and shrinks it. Both paths switch physics on and disable
 * the collider, and the two flags stop either call from running a second time. A static counter
 * shared by all blocks spawns an effect on every tenth eat.
 */
using UnityEngine;

public class StageBlock : MonoBehaviour {

    const float EAT_SPEED = 5f;

    bool isBrake = false;
    bool isEat = false;

    public bool isEnd_R; //右端 
    public bool isEnd_L; //左端

    Transform eatTarget; // 食われたときの向かうポインタ

    public Collider    blockCollider;
    public Rigidbody   rigidBody;
    static int eatCount; // シーン中、食い散らかした個数

    public GameObject  fenceObj;

    static GameObject eatEffect;

    void Start()
    {
        blockCollider = GetComponent<Collider> ();
        rigidBody = GetComponent<Rigidbody> ();
        // Mask with only bit 8 set (value 256), so the rays hit layer 8 and nothing else.
        int layerMask = 1 << 8;

        // フェンスデコレーションチェック、含まれるならON,含まれないならOFF
        if (isEnd_R) {
            // レイヤー"Block"のオブジェクト限定レイ(左方向)
            RaycastHit hit = new RaycastHit();
            // Looks 1 unit to the left; any layer-8 hit within that range is read as a StageBlock.
            if( Physics.Raycast (transform.position, Vector3.left, out hit,1, layerMask) ) {

                // 端で隣のオブジェクトが左端ならばフェンスオフ
                if( hit.collider.GetComponent<StageBlock>().isEnd_L ) {
                    fenceObj.SetActive(false);
                }
            }
        
        } else if( fenceObj != null ) {

            // 真ん中のオブジェクトはﾚｲｷｬｽﾄ判定が見つからなかったらオフ
            if( !Physics.Raycast (transform.position, Vector3.left,1, layerMask) &&
                !Physics.Raycast (transform.position, Vector3.right,1, layerMask) ) {
                fenceObj.SetActive(false);

            }
        }

    }
	
	// Update is called once per frame
	void Update () {

        if (isBrake) {
            // A knocked-away block is destroyed once it falls below y = -2.
            if(transform.position.y < -2f) {
                destroy();
            }
        }

        if (isEat) {
            // A Slerp factor of 5 * deltaTime (about 0.083 at 60 fps) draws the block toward
            // eatTarget each frame while the scale tween shrinks it.
            transform.position = Vector3.Slerp( transform.position, eatTarget.position, EAT_SPEED * Time.deltaTime);
        }

    }

    public void brake() {

        if ( !isBrake && !isEat ) {
            isBrake = true;
            blockCollider.enabled = false;

            rigidBody.isKinematic = false;
            rigidBody.useGravity = true;
            rigidBody.angularVelocity = new Vector3(Random.Range(-720, 720), Random.Range(-720, 720), Random.Range(-720, 720));
            // Integer Random.Range excludes the maximum, so the velocity is x in -18..11, y in
            // 20..39 and z in -20..19.
            rigidBody.velocity = new Vector3(Random.Range(-18, 12), Random.Range(20, 40), Random.Range(-20, 20));

            // SE再生
            Sound.playSE("Sounds/SE_PushEnemy");
        }
    }

    public void eat(Transform eatTarget) {

        if (!isBrake && !isEat) {
            isEat = true;
            this.eatTarget = eatTarget;
            blockCollider.enabled = false;

            rigidBody.isKinematic = false;
            rigidBody.useGravity = true;
            rigidBody.angularVelocity = new Vector3(Random.Range(-360, 360), Random.Range(-360, 360), Random.Range(-360, 360));

            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", Vector3.zero,
                "time", 1.8f,
                "islocal", true,
                "oncompletetarget", gameObject,
                "oncomplete", "destroy"));

            // 10個に1個位の割合でエフェクト生成
            eatCount++;
            // eatCount is static, so the count runs across all blocks in the scene. The tenth eat
            // spawns the effect and resets the count to 0. The prefab is loaded once and cached in
            // a static field.
            if (eatCount >= 10) {
                if (eatEffect == null) {
                    eatEffect = (GameObject)Resources.Load("Effects/EatEffect");
                }

                Instantiate(eatEffect, transform.position, Quaternion.Euler(new Vector3(-60, 90, 0)));
                eatCount = 0;
            }

            // SE再生
            Sound.playSE("Sounds/SE_BossEat");
        }

    }

    /// <summary>
    /// Called from Update after a fall, and by name as the completion callback of eat's scale
    /// tween.
    /// </summary>
    void destroy() {
        Destroy(gameObject);

    }


}
