/*
 * A spinning pickup. All coins share a static angle that addRotate advances, so they turn in step,
 * and a collected coin turns ten times faster. Collecting, by player contact or by a direct
 * getCoin call, notifies the UI, shows the effect, pops the coin up with iTween and destroys it
 * 0.1 s after the tween ends.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {

    const float rotateSpeed = 80.0f;
    static float rotate;
    bool isGet;
    public Collider collider;
    public GameObject effect;

	// Use this for initialization
	void Start () {
       
	}

    public static void addRotate(float r)
    {
        rotate += r;
    }
	
	// Update is called once per frame
	void Update ()
    {
        transform.rotation = Quaternion.AngleAxis(rotate * (isGet?10:1), Vector3.up);
	}

    //プレイヤーとの衝突判定
    void OnTriggerEnter(Collider collisionInfo)
    {
        if (collisionInfo.tag == "Player")
        {
            getCoin();
        }
    }

    public void getCoin()
    {
        // Turning off the collider first stops further trigger contacts from collecting the same
        // coin again.
        collider.enabled = false;
        getCoinEvent();
    }

    //コインを取った時
    void getCoinEvent()
    {
        isGet = true;

        GameMainUIPanel._gameMainUIPanel.getCoinEvent();
        
        effect.SetActive(true);
        transform.position += Vector3.back * 1.7f;
        iTween.MoveAdd (this.gameObject, iTween.Hash("y", 2.5f, "time", 0.6f, "islocal", true,
                "oncomplete", "getEnd",
                "easetype", iTween.EaseType.easeOutElastic));   
    }

    void getEnd()
    {
        StartCoroutine("destroy");
    }

    IEnumerator destroy()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }

}
