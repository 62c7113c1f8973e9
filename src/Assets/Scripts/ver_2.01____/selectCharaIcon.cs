using UnityEngine;

public class selectCharaIcon : MonoBehaviour {
	public int characterIndex;// キャラクターのインデックス番号
	public bool isSelect;// 選択中か
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(isSelect) {
		}
	}

	public void setSelect() {
		isSelect = true;
		transform.localScale = Vector3.one * 50;
		// 選んだキャラクターを保存しておく
		PlayerPrefs.SetInt("selectCharaIndex", characterIndex);
	}

	public void setRelease() {
		transform.localScale = Vector3.one * 30;
	}
}
