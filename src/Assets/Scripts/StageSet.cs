/*
 * Groups stage objects under the set transform and shows or hides that set through triggers: it
 * turns on when an ActiveArea collider enters and off when it exits. Objects are queued with
 * addObj and parented by setObj, which also hides the set and drops the queue, so every addObj
 * call must come before setObj.
 */
using UnityEngine;
using System.Collections.Generic; 

public class StageSet : MonoBehaviour {

    public int areaIndex;

    public Transform    set;
    public BoxCollider  activeAreaCollider;

    List<Transform> addObjList;

	// Use this for initialization
	void Awake () {

        addObjList = new List<Transform>();
	}
	
    void Start () {
    }

	// Update is called once per frame
	void Update () {
	}

    // グループの大きさを設定
    public void init(float setSpan) {

        // The box is setSpan wide and centred at setSpan / 2 - 0.5. For setSpan 10 it covers local
        // x from -0.5 to 9.5, and y from 0 to 50.
        activeAreaCollider.size   = new Vector3(setSpan,50f,3f);
        activeAreaCollider.center = new Vector3(setSpan/2f - 0.5f, 25f,0f);
    }
    //　StageSetListにStage配置物を追加
    public void addObj(Transform obj) {
        addObjList.Add(obj);
    }

    public void setObj() {

        foreach( Transform obj in addObjList ) {
            obj.parent = set;
        }

        // デフォルトではオフにしておく
        set.gameObject.SetActive(false);

        addObjList = null;
    }

    // 範囲内にプレイヤーが入ってきたら
    void OnTriggerEnter(Collider collider) {
        if(collider.tag == "ActiveArea") {
            set.gameObject.SetActive( true );
        }

        // プレイヤー、敵が入ってきたら
        if(collider.tag == "Enemy") {
            // 自分のデータを渡す
            collider.transform.parent = set;
        }
    }

    // 範囲内にプレイヤーが入ってきたら
    void OnTriggerExit(Collider collider) {
        if(collider.tag == "ActiveArea") {
            set.gameObject.SetActive( false );
        }
    }

    // Area到達状況に応じてオンオフを判定
    public void activeSet(bool active) {

        // A set whose areaIndex is beyond the area reached, as given by
        // MainGame_Master.getAreaIndex(), stays off whatever the value of active.
        if( areaIndex <= MainGame_Master.getAreaIndex() ) {
            this.gameObject.SetActive( active );

        } else {
            this.gameObject.SetActive( false );
        }
    }
}
