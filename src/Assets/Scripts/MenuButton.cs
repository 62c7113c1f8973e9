/*
 * Keeps a menu button pinned to a world object by projecting targetTransform onto the UI every
 * frame, and shows it with a bouncing scale-up or hides it at once.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
	public Transform targetTransform;
	private Camera mainCam;
	private Transform screenUI;
	private Camera uiCam;
	private System.Action buttonEvent;
	public Vector3 posPading;
	// Use this for initialization
	void Start () {
		mainCam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		cameraSyncPos();
	}

	/// <summary>
	/// カメラと画面情報をセットする
	/// </summary>
	/// <param name="mainCam">Main cam.</param>
	/// <param name="screenUI">Screen user interface.</param>
	public void init(Camera mainCam, Transform screenUI, Camera uiCam) {
		this.mainCam = mainCam;
		this.screenUI = screenUI;
		this.uiCam = uiCam;
	} 

	private void cameraSyncPos() {
		transform.localPosition = (Vector3)SystemEvent.worldToScreenUIPoint(targetTransform, mainCam, screenUI, uiCam, posPading);
	}

	public void scaleIn() {
		cameraSyncPos();
		// A running tween is stopped first so a half-finished animation cannot fight the new
		// scale-up.
		iTween.Stop(gameObject);
		gameObject.SetActive(true);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.6f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
	}

	public void scaleOut() {
		activeOff();
	}

	public void activeOff() {
		iTween.Stop(gameObject);
		// Zero scale means the next scaleIn grows the button from nothing to full size.
		transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
	}
}
