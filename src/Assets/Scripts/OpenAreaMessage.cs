/*
 * Slides a localized banner in from the right and then out to the left, runs the stored callback,
 * and destroys itself. Normal messages leave after a 0.8 second pause; the all-clear message waits
 * for a tap on lastTapCollider instead.
 */
using UnityEngine;
using System.Collections;

public class OpenAreaMessage : MonoBehaviour {
	public GameObject messageObj;
	public UILabel message;
	public UISprite messageBase;// ベース画像
	private System.Action completeAction;
	public Collider lastTapCollider;
	public GameObject lastEffect;
	// Use this for initialization
	void Start () {
	
	}

	public void setBossOpenAction(System.Action action) {
		message.text = Localization.Get("OpenBossCoin");
		completeAction = action;
		init(false);
	}
	
	public void setMessageAction(int areaIndex, System.Action action) {
		// The key gets the 1-based area number as two digits: areaIndex 4 gives 0 and 5, so
		// OpenAreaMessage05; index 11 gives OpenAreaMessage12.
		message.text = Localization.Get("OpenAreaMessage" + ((areaIndex + 1) / 10).ToString() + ((areaIndex + 1) % 10).ToString());
		completeAction = action;
		init(false);
	}

	public void setLastMessageAction(System.Action action) {
		message.text = Localization.Get("AreaAllClear");
		completeAction = action;
		// Height is set before init so the banner slides in at its final size.
		messageBase.height = 360;// 高さを変えておく
		init(true);
	}

	// 始めの処理
	private void init(bool isLast) {
		if(isLast) {
			iTween.MoveFrom(messageObj, iTween.Hash("x", 800, "time", 0.8f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "lastSlideInCompleteEvent", "easetype", iTween.EaseType.easeOutBack));
			lastEffect.SetActive(true);
		} else {
			iTween.MoveFrom(messageObj, iTween.Hash("x", 800, "time", 0.8f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "slideInCompleteEvent", "easetype", iTween.EaseType.easeOutBack));
		}
		Sound.playSE("Sounds/SE_GetStrongItem");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void slideInCompleteEvent() {
		//---------- 待機
		StartCoroutine("waitSlideOut");
	}

	private void lastSlideInCompleteEvent() {
		// The last banner has no timer, so it stays until something calls messageOut.
		lastTapCollider.enabled = true;
	}

	private IEnumerator waitSlideOut() {
		yield return new WaitForSeconds(0.8f);
		messageOut();
	}

	/// <summary>
	/// ボタンを押したときなど
	/// </summary>
	public void messageOut() {
		lastTapCollider.enabled = false;
		lastEffect.SetActive(false);
		iTween.MoveTo(messageObj, iTween.Hash("x", -800, "time", 0.6f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "slideOutCompleteEvent", "easetype", iTween.EaseType.easeInBack));
	}

	private void slideOutCompleteEvent() {
		// The callback runs before Destroy, so it fires only once the banner is off screen.
		if(completeAction != null) {
			completeAction();
		}
		Destroy(gameObject);
	}
}
