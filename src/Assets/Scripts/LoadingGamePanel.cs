/*
 * Shrinks the mask hole to zero over one second, then starts loading the main game scene and
 * switches to it a second later.
 */
using UnityEngine;
using System.Collections;

public class LoadingGamePanel : MonoBehaviour {
	public GameObject maskHole;
	
	// Use this for initialization
	void Start () {
		iTween.ScaleTo(maskHole, iTween.Hash("scale", Vector3.zero, "time", 1.0f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "blackOutEvent"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void blackOutEvent() {
		SystemEvent.sceneLoadStart("01MainGame", false);// ゲームメイン画面へ

		StartCoroutine("goScene");
	}

	private IEnumerator goScene() {
		// Switching waits one second after the load starts.
		yield return new WaitForSeconds(1.0f);
		SystemEvent.goScene();
	}
}
