/*
 * Marks one character icon as selected or released by scaling it (30 released, 50 selected, 70
 * while checked). A static field holds the current icon, so selecting another releases the
 * previous one. An unlocked selection is saved under the PlayerPrefs key selectCharaIndex, and
 * locked characters are tinted black.
 */
using UnityEngine;

public class SelectCharacterIcon : MonoBehaviour {
	public int characterIndex;// キャラクターのインデックス番号
	public bool isSelect;// 選択中か
	public bool isOpen;// 解放済みか
	private static SelectCharacterIcon selectIcon;// 選択中のアイコン
	// Use this for initialization
	void Start () {
		openCheck();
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

	// 選択を切り替える（前の選択は解除、解放済みなら保存）
	public void setSelect(bool isSave) {
		if(selectIcon != null && selectIcon != this) {
			selectIcon.setRelease();
		}
		selectIcon = this;
		openCheck();
		if(isSave && isOpen) {
			setSelect();
		} else {
			isSelect = true;
			transform.localScale = Vector3.one * 50;
		}
	}

	public void setRelease() {
		isSelect = false;
		transform.localScale = Vector3.one * 30;
	}

	// 確認ウィンドウ表示中：正面を向いて大きく
	public void selectCheck() {
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one * 70;
	}

	public void endCheck() {
		transform.localScale = Vector3.one * (isSelect ? 50 : 30);
	}

	// 解放状態を確認（未解放はシルエット）
	public void openCheck() {
		// The key uses two digits, so index 5 reads chara05. When no key is stored, index 0
		// defaults to 2 and so counts as unlocked, while every other index defaults to 0 and stays
		// locked.
		isOpen = PlayerPrefs.GetInt("chara" + characterIndex / 10 + characterIndex % 10, characterIndex == 0 ? 2 : 0) != 0;
		Renderer body = GetComponentInChildren<Renderer>();
		if(body != null && body.material != null) {
			body.material.color = isOpen ? Color.white : Color.black;
		}
	}

	// 撮影用の角度
	public void snapAngle() {
		transform.localRotation = Quaternion.Euler(0, 150, 0);
	}
}
