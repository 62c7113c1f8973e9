/*
 * Drives the stage-select menu: one toggle button moves the camera to the menu and back, the
 * MenuButton list appears once the camera arrives, and the list opens help, gacha and present
 * panels. isMenuOpen and isDirectBack are shared state that decide whether closing returns to the
 * list or straight to stage select. Camera moves go through SelectUI_Master, whose boolean result
 * gates each state change.
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour {
	public static MenuPanel _menuPanel;// どこからでも参照できるようにしておけーーー
	public GameObject menuButtonObj;
	private Vector3 menuButtonPos;
	private bool isMenuOpen;
	public UILabel menuButtonLabel;
	private UILocalize menuButtonLabelLocalize;
	public MenuButton[] menuButtonList;
	public GameObject menuObj;
	public GameObject playHelpPanelObj;
	public GameObject gachaPanelObj;
	public GameObject presentPanelObj;
	public GameObject gachaCamera;
	public GameObject gachaTutorialObj;
	public GameObject gachaTutorialWindowObj;
	public GameObject gachaCloseButtonObj;
	private bool isDirectBack;// メニュー閉じるボタンがそのままのバックか
	private bool isOpenGachaTutorial;

	// Use this for initialization
	void Awake () {
		// Awake runs before the object is hidden below, so the handle and the button position are
		// captured even though the panel starts inactive.
		_menuPanel = this;
		menuButtonLabelLocalize = menuButtonLabel.GetComponent<UILocalize>();
		// Stored so menuButtonIn can slide in from 100 units right of it and menuButtonEvent can
		// snap back to it.
		menuButtonPos = menuButtonObj.transform.localPosition;
		gameObject.SetActive(false);
		menuObjOff();
	}

	void Start() {
		for(int i=0; i <menuButtonList.Length; i++) {
			menuButtonList[i].init(Camera.main, transform.parent, UICamera.mainCamera);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onActive() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// メニューボタンを表示
	/// </summary>
	public void menuButtonIn() {
		menuButtonObj.SetActive(true);
		iTween.MoveFrom(menuButtonObj, iTween.Hash("x", menuButtonPos.x + 100.0f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// メニューボタンを押したイベント
	/// </summary>
	public void menuButtonEvent() {
		// Stopping the slide and snapping to the stored position keeps a tap mid-animation from
		// leaving the button offset.
		iTween.Stop(menuButtonObj);
		menuButtonObj.transform.localPosition = menuButtonPos;
		menuButtonObj.SetActive(false);
		if(isMenuOpen) {
			Sound.playSE("Sounds/SE_ButtonClick");
			menuClose();
		} else {
			menuOpen();
		}
	}

	private void menuOpen() {
		menuObjOn();
		// Label and flag change only if the camera move was accepted; menuOpenComplete runs when
		// the move ends.
		if(SelectUI_Master._selectUI_Master.menuCamMove(menuOpenComplete)) {
			menuButtonLabel.text = Localization.Get(menuButtonLabelLocalize.key = "MenuButtonBack");
			isMenuOpen = true;
		}
	}

	private void menuClose() {
		// After the direct gacha route, close at once with a 0.1 second camera move whose result
		// is not checked.
		if(isDirectBack) {
			isDirectBack = false;
			menuButtonLabel.text = Localization.Get(menuButtonLabelLocalize.key = "MenuButtonMenu");
			isMenuOpen = false;
			closeMenuList();
			SelectUI_Master._selectUI_Master.stageSelectCamMove(0.1f);
		} else if(SelectUI_Master._selectUI_Master.stageSelectCamMove(1.5f)) {
			menuButtonLabel.text = Localization.Get(menuButtonLabelLocalize.key = "MenuButtonMenu");
			isMenuOpen = false;
			closeMenuList();
		}
	}

	/// <summary>
	/// Camera-move callback that brings the toggle button back, now labelled as back, and scales
	/// the list in.
	/// </summary>
	private void menuOpenComplete(int areaIndex) {
		menuButtonIn();
		openMenuList();
		Debug.Log("MenuOpen Complete");
	}

	private void openMenuList() {
		foreach(MenuButton menuButton in menuButtonList) {
			menuButton.scaleIn();
		}
	}

	public void closeMenuList() {
		foreach(MenuButton menuButton in menuButtonList) {
			menuButton.scaleOut();
		}
	}

	/// <summary>
	/// Instant counterpart of the open path, used when returning from a panel without moving the
	/// camera.
	/// </summary>
	public void cutOpenMenuList() {
		foreach(MenuButton menuButton in menuButtonList) {
			menuButton.scaleIn();
		}
		menuButtonObj.SetActive(true);
	}

	private void cutCloseMenuList() {
		foreach(MenuButton menuButton in menuButtonList) {
			menuButton.activeOff();
		}
		menuButtonObj.SetActive(false);
	}

	private void menuObjOn() {
		menuObj.SetActive(true);
	}

	private void menuObjOff() {
		menuObj.SetActive(false);
	}

	public void parkAppButtonEvent() {
		const string iOS_parkURL = "http://apps.example/ad/applink/app_ios.html";
		const string android_parkURL = "http://apps.example/ad/applink/app_android.html";
		// ------- Android用
		Application.OpenURL(android_parkURL);
	}

	public void helpButtonEvent() {
		cutCloseMenuList();
		playHelpPanelObj.SetActive(true);
		Sound.playSE("Sounds/SE_ButtonClick");
	}

	public void gachaButtonEvent() {
		isDirectBack = false;
		cutCloseMenuList();
		gachaPanelObj.SetActive(true);
		gachaCamera.SetActive(true);// ガチャ用のカメラを出す
		Sound.playSE("Sounds/SE_ButtonClick");
	}

	/// <summary>
	/// ガチャ画面に直帰らせるとき、UIカメラをメニューパネルのないところをクリックしているとイベント起こす
	/// </summary>
	public void directGachaEvent(int type) {
		Debug.Log("DirectGachaEvent");
		isDirectBack = true;// メニュー閉じるボタンが直接門を閉じるようにする
		cutCloseMenuList();
		gachaPanelObj.SetActive(true);
		// The key stays 0 until the first direct visit, so the tutorial shows once; the gacha
		// camera then waits for gachaTutorialCloseEvent.
		if(PlayerPrefs.GetInt("GachaTutorial", 0) == 0) {
			// チュートリアルを開始するよ
			gachaCloseButtonObj.SetActive(false);
			gachaTutorial();
			PlayerPrefs.SetInt("GachaTutorial", 1);
		} else {
			gachaCamera.SetActive(true);// ガチャ用のカメラを出す
		}
	}

	private void gachaTutorial() {
		gachaTutorialObj.SetActive(true);
	}

	public void gachaTutorialOpenEvent() {
		gachaTutorialWindowObj.SetActive(true);
	}

	public void activeGachaTutorialButton() {
		isOpenGachaTutorial = true;
	}

	public void gachaTutorialCloseEvent() {
		// Ignored until activeGachaTutorialButton sets the flag, so an early tap does nothing.
		if(!isOpenGachaTutorial) {
			return;
		}
		gachaTutorialObj.SetActive(false);
		gachaCamera.SetActive(true);// ガチャ用のカメラを出す
		Sound.playSE("Sounds/SE_ButtonClick");
	}

	public void presentButtonEvent() {
		cutCloseMenuList();
		presentPanelObj.SetActive(true);
	}

	public void rankingButtonEvent() {
	}

	public void closeMenuWindow() {
		Sound.playSE("Sounds/SE_ButtonClick");
		playHelpPanelObj.SetActive(false);
		gachaPanelObj.SetActive(false);
		gachaCamera.SetActive(false);
		presentPanelObj.SetActive(false);
		// After a direct gacha visit, closing the panel also closes the menu and returns to stage
		// select; otherwise the list reappears.
		if(isDirectBack) {
			menuClose();
		} else {
			cutOpenMenuList();
		}
	}

	//-------終了時
	void OnDestroy() {
		// Clears the static handle so it no longer refers to a destroyed panel.
		if(_menuPanel != null) {
			_menuPanel = null;
		}
	}
}
