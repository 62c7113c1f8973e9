/*
 * Runs a stage editor. Taps and drags snap to a grid and place, select, move or delete blocks,
 * enemies, items and a goal under stageGroup. One shared window handles the confirm, save, load
 * and test-play steps. Each time the window opens, its OK and cancel handlers are rebound with
 * EventDelegate.Set, so whichever flow opened it last decides what those buttons do. Saving writes
 * each child of stageGroup as a CSV row (name, x, y, z, z rotation) to a file named from the
 * two-digit area and stage numbers. Loading parses that text back, from a saved file or a
 * resource, and rebuilds the children. Placing or removing a block re-picks the meshes of it and
 * its neighbours by raycasting in four directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class StageCreateUI : MonoBehaviour
{
	/** カメラオブジェクト */
	public GameObject	layoutCheckCamObj;
	public GameObject	dataButtonListObj;

	///** ブロック置き場 */
	public Transform	stageGroup;

	//** メインカメラ通知クラス */
	private Camera		mainCam;

	public Transform	layoutCheckFlame;

	/// <summary>
	/// Mesh pools for the block variants, each paired index by index with the name list of the same
	/// prefix. checkBlockType picks a random index in a pool and reads the same index from its name
	/// list, so each name list needs at least as many entries as its mesh list.
	/// </summary>
	public Mesh[] blockTop_MeshList;
	public Mesh[] blockTopLeft_MeshList;
	public Mesh[] blockTopRight_MeshList;

	public Mesh[] blockCenter_MeshList;
	public Mesh[] blockLeft_MeshList;
	public Mesh[] blockRight_MeshList;

	public string[] blockTop_NameList;
	public string[] blockTopLeft_NameList;
	public string[] blockTopRight_NameList;

	public string[] blockCenter_NameList;
	public string[] blockLeft_NameList;
	public string[] blockRight_NameList;




	/// <summary>
	/// Parallel inspector arrays that Start merges by index into blockMeshList and then nulls.
	/// blockNameList needs at least bMeshList.Length entries, and no name may repeat, because
	/// Dictionary.Add throws on a duplicate key.
	/// </summary>
	public Mesh[] bMeshList;
	public string[] blockNameList;
	/// <summary>
	/// Block name to mesh. The name is the type column written for a block, and loadStageData uses
	/// this map to restore that block's mesh.
	/// </summary>
	private Dictionary<string, Mesh> blockMeshList;
	/// <summary>
	/// Prefab by its asset name, filled from createObjList. During loading, a row whose name is a
	/// key here is instantiated from that prefab rather than from the generic block.
	/// </summary>
	private Dictionary<string, GameObject> createLoadList;

	// ボタン反応範囲
	public GameObject cameraModeUI_Set;
	public GameObject createModeUI_Set;

	private bool isOpenWindow;
	/// <summary>
	/// Two-step overwrite flag. When the target file exists, saveUpdateCheck sets it on the first
	/// OK and overwrites on a second OK while it is still true. Changing the area or stage index
	/// clears it, so a new target needs its own confirmation.
	/// </summary>
	private bool isSaveUpdate;

	public GameObject windowObj;
	public UILabel windowTitleLabel;

	public  GameObject stageListObj;


	public GameObject loadListScrollViewObj;


	public GameObject	saveNameInputObj;
	public GameObject	okButtonObj;
	public GameObject	chancelButtonObj;

	public GameObject regularStageListObj;

	public UISprite[] saveAreaButtonBaseList;
	public UISprite[] saveStageButtonBaseList;


	public Color selectOnColor;
	public Color selectOffColor;

	/// <summary>
	/// Save slot, 1-based. saveUpdateCheck accepts area 1–5 and stage 1–30. Each number becomes two
	/// digits in the file name, e.g. area 2, stage 7 gives "0207.csv".
	/// </summary>
	private int areaIndex = 1;
	private int stageIndex = 1;

	/// <summary>
	/// Chooses the source in loadStageData: true reads a Resources text asset chosen by the regular
	/// indices, false reads the file at loadDataPath. openWindow sets it for the LOAD and
	/// LOAD_REGULAR flows.
	/// </summary>
	private bool isRegular;
	private string loadDataPath;
	private string loadDataName;

	public UISprite[] loadRegularAreaButtonBaseList;
	public UISprite[] loadRegularStageButtonBaseList;

	/// <summary>
	/// Selection in the regular-stage load list, 1-based. The boss button selects stage 16.
	/// </summary>
	private int regularAreaIndex = 1;
	private int regularStageIndex = 1;

	/// <summary>
	/// ひとつ前の距離
	/// </summary>
	private float	interval;

	/** 拡大上限（仮定値） */
	private const float	CAM_MAX_Z = 25f;
	/** 拡大下限（仮定値） */
	private float	CAM_MIN_Z = 1;

	/** 操作速度 */
	private const float	FLICK_SPEED		= 50f;
	/** ピンチ速度 */
	private const float	ZOOM_SPEED		= 150f;

	public UILabel makeTxt;
	public UILabel deleteTxt;

	public GameObject selectObjButtonObj;
	public GameObject selectObjList;

	private bool isDeleteMode;

	private bool isPress;

	/** モードtype 0:Block 1:Enemy 2:Item 3:Event */
	private int	createType;

	private const int TYPE_BLOCK = 0;
	private const int TYPE_ENEMY = 1;
	private const int TYPE_ITEM = 2;
	private const int TYPE_EVENT = 3;

	private GameObject goalObj;
	private GameObject bossObj;


	/// <summary>
	/// Placeable prefabs indexed by the BLOCK…AREA_GOAL constants below. Start also keys them by
	/// name into createLoadList, so their names must be unique.
	/// </summary>
	public GameObject[] createObjList;

	private GameObject createObj;

	/// <summary>
	/// Indexed like createObjList. changeSelectIcon shows only the icon at the chosen index.
	/// </summary>
	public GameObject[] selectIconObjList;

	private const int BLOCK = 0;
	private const int ENEMY_BOKAN = 1;
	private const int H_ENEMY_BOKAN = 2;
	private const int ENEMY_BIG_BOKAN = 3;
	private const int H_ENEMY_BIG_BOKAN = 4;
	private const int ENEMY_TOGE = 5;
	private const int H_ENEMY_TOGE = 6;
	private const int ENEMY_PATA = 7;
	private const int H_ENEMY_PATA = 8;
	private const int ITEM_COIN = 9;
	private const int AREA_BOSS = 10;
	private const int AREA_GOAL = 11;

	/// <summary>
	/// Last grid cell handled by checkCreate, so a drag that stays in one cell acts once. A snapped
	/// cell's y is always an integer plus 0.5 and can never equal Vector3.zero, so resetting to
	/// zero lets the next press act on any cell.
	/// </summary>
	private Vector3 tmpSelectPos;


	/// <summary>
	/// Enemy that OnDrag moves. It is set by tapping an existing enemy or by placing any non-block,
	/// non-item object.
	/// </summary>
	private Transform selectEnemy;

	/// <summary>
	/// Window kinds passed to openWindow.
	/// </summary>
	const int BACK_STAGE_SELECT = 0;
	const int OBJ_CREAE = 1;
	const int SAVE = 2;
	const int LOAD = 3;
	const int LOAD_REGULAR = 4;

	/// <summary>
	/// Column indices of a CSV row: object name, position x, y, z, then z rotation in degrees.
	/// </summary>
	const int type = 0;
	const int x = 1;
	const int y = 2;
	const int z = 3;
	const int r = 4;



	/// <summary>
	/// Hides the ad banner for this scene and caches the main camera that the touch camera code
	/// pans and zooms.
	/// </summary>
	void	Awake()
	{
		AdController._AdController.hideBanner ();
		mainCam = Camera.main;
	}

	/// <summary>
	/// Builds both lookups before any load can run. createObj starts as the block prefab so placing
	/// works before anything is picked from the list.
	/// </summary>
	void Start ()
	{
		blockMeshList = new Dictionary<string, Mesh>();
		for(int i = 0;i < bMeshList.Length;i++){
			blockMeshList.Add(blockNameList[i], bMeshList[i]);
		}

		createLoadList = new Dictionary<string, GameObject>();

		for(int i = 0;i < createObjList.Length;i++){
			createLoadList.Add(createObjList[i].name, createObjList[i]);
		}

		bMeshList = null;
		blockNameList = null;

		createObj = createObjList[BLOCK];
	}

	void Update ()
	{

	}

	/// <summary>
	/// Press callback. Clearing tmpSelectPos first makes sure the touched cell is processed even if
	/// it matches the last handled cell.
	/// </summary>
	void OnPress(bool isDown){
		if(isDown){
			tmpSelectPos = Vector3.zero;
			createTouchCheck();
		}else{
		}
	}

	/// <summary>
	/// In delete mode every cell the finger crosses is deleted. With an enemy type it moves the
	/// selected enemy, or does nothing if none is selected. Otherwise it keeps placing objects
	/// along the drag.
	/// </summary>
	void OnDrag(Vector2 value){
		if (isDeleteMode) {
			createTouchCheck ();
		} else {
			if (createType == TYPE_ENEMY) {
				if (selectEnemy != null) {
					Vector3 inputPos = getInputWorldPos ();
					if (inputPos.y > 0) {
						// Snaps the touch to a cell: x rounds via +0.5 and truncation, y truncates
						// and adds 1, e.g. (3.4, 2.7) gives (3, 3, 0). The inputPos.y > 0 check
						// keeps enemies above the y = 0 line.
						Vector3 p = new Vector3 ((int)(inputPos.x + 0.5f), (int)(inputPos.y) + 1, 0);
						// Casts forward 3 units from just in front of the cell's middle. The enemy
						// moves only if nothing is hit, so it can't be dropped onto an occupied
						// cell.
						GameObject obj = SystemEvent.rayCastWorldPosToRay (p + new Vector3 (0, 0.5f, -3), Vector3.forward, 3.0f);
						if (obj == null) {
							selectEnemy.position = p;
						}
					}
				}

			} else {
				createTouchCheck ();
			}
		}
	}

	//================================================================
	///** ウインドウを開く */
	public	void	openWindow(int type){

		// Hides the editor UI and the layout camera while the window is open; closeWindow restores
		// them. Each case below decides which window parts show and replaces the OK and cancel
		// handlers.
		isOpenWindow = true;

		windowObj.SetActive (true);

		cameraModeUI_Set.SetActive(false);
		createModeUI_Set.SetActive(false);
		layoutCheckCamObj.SetActive (false);

		switch(type){

		case BACK_STAGE_SELECT:
			windowTitleLabel.text = "破棄して戻りますか？";
			stageListObj.SetActive (false);
			saveNameInputObj.SetActive (false);
			okButtonObj.SetActive (true);
			chancelButtonObj.SetActive (true);
			regularStageListObj.SetActive (false);
			EventDelegate.Set(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(backStageSelect));
			EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			break;
		case OBJ_CREAE:
			windowTitleLabel.text = "全て破棄しますか？";
			stageListObj.SetActive (false);
			saveNameInputObj.SetActive (false);
			okButtonObj.SetActive (true);
			chancelButtonObj.SetActive (true);
			regularStageListObj.SetActive (false);
			EventDelegate.Set(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(objCrear));
			// Add rather than Set appends closeWindow after objCrear, so one OK press clears the
			// stage and then closes the window.
			EventDelegate.Add(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			break;
		case SAVE:

			// With nothing to save, only the message shows, and closeWindowWait closes the window
			// after 1.5 seconds.
			if(stageGroup.childCount == 0){
				windowTitleLabel.text = "オブジェクトがありません。";
				stageListObj.SetActive (false);
				saveNameInputObj.SetActive (false);
				okButtonObj.SetActive (false);
				chancelButtonObj.SetActive (false);
				regularStageListObj.SetActive (false);
				StartCoroutine("closeWindowWait");
			}else{
				isSaveUpdate = false;

				windowTitleLabel.text = "保存 エリア＆ステージNoを選択";
				stageListObj.SetActive (false);
				saveNameInputObj.SetActive (true);
				okButtonObj.SetActive (true);
				chancelButtonObj.SetActive (true);
				regularStageListObj.SetActive (false);
				EventDelegate.Set(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(saveUpdateCheck));
				EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			}
			break;
		case LOAD:
			isRegular = false;

			// Passing false only checks that the folder exists. saveStageData passes true to
			// create it.
			if(SystemEvent.isDirectoryExists(SystemEvent.getDirectoryPath("CSV"),false) == false){
				windowTitleLabel.text = "セーブデータがありません。";
				stageListObj.SetActive (false);
				saveNameInputObj.SetActive (false);
				okButtonObj.SetActive (false);
				chancelButtonObj.SetActive (false);
				regularStageListObj.SetActive (false);
				StartCoroutine("closeWindowWait");
			}else{

				string[] path = SystemEvent.getPersistentDataPathList("CSV",".csv");

				windowTitleLabel.text = "ロードデータを選択してください。";
				stageListObj.SetActive (true);
				saveNameInputObj.SetActive (false);
				okButtonObj.SetActive (false);
				chancelButtonObj.SetActive (true);
				regularStageListObj.SetActive (false);

				// Display names, parallel to path by index.
				string[] name = SystemEvent.getDataPathFileNameList(path);

				UIScrollView scrollView = loadListScrollViewObj.GetComponent<UIScrollView>();
				// Clears the previous list. Destroy takes effect only at the end of the frame, so
				// DetachChildren takes the old buttons out at once and Reposition lays out only
				// the new ones.
				foreach (Transform n in loadListScrollViewObj.transform) {
					Destroy (n.gameObject);
				}
				loadListScrollViewObj.transform.DetachChildren();

				for(int i = 0;i < path.Length;i++){
					GameObject obj = NGUITools.AddChild(loadListScrollViewObj,(GameObject)Resources.Load ("UI/LoadListStageButton"));
					// Each button calls loadStageButtonEvent itself, which is why OK stays hidden
					// in this flow.
					obj.GetComponent<LoadListStageButton>().init(scrollView,loadStageButtonEvent,path[i],name[i]);

				}
				loadListScrollViewObj.GetComponent<UIGrid>().Reposition();

				EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			}
			break;
			
		case LOAD_REGULAR:
			isRegular = true;

			windowTitleLabel.text = "既存ステージ情報からLOAD";
			stageListObj.SetActive (false);
			saveNameInputObj.SetActive (false);
			okButtonObj.SetActive (true);
			chancelButtonObj.SetActive (true);
			regularStageListObj.SetActive (true);
			EventDelegate.Set(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(loadRegularStageButtonEvent));
			EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
			break;
			
		default:
			break;
		}
	}






	/** ウインドウを閉じる */
	public	void	closeWindow()
	{
		// Undoes what openWindow hid and marks the window closed.
		layoutCheckCamObj.SetActive (true);
		isOpenWindow = false;
		windowObj.SetActive (false);

		cameraModeUI_Set.SetActive(true);
		createModeUI_Set.SetActive(true);
	}
		
	//================================================================
	/** 戻るボタンを押したとき */
	public	void	backStageButtonEvent(){
		// An empty stage has nothing to lose, so it leaves without asking.
		if(stageGroup.childCount == 0){
			backStageSelect();
		}else{
			openWindow(BACK_STAGE_SELECT);
		}
	}

	public	void	backStageSelect(){
		// Loads the "00Title" scene asynchronously.
		Application.LoadLevelAsync("00Title");
	}





	//================================================================
	public	void	saveButtonEvent(){
		openWindow(SAVE);
	}

	/// <summary>
	/// Highlights button i where i + 1 equals index. An index outside the list leaves every button
	/// unhighlighted. Clearing isSaveUpdate makes a new slot need its own overwrite confirmation.
	/// </summary>
	private void setSaveAreaIndex(int index){
		areaIndex = index;
		isSaveUpdate = false;

		for(int i = 0;i < saveAreaButtonBaseList.Length;i++){
			if(i+1 == index){
				saveAreaButtonBaseList[i].color = selectOnColor;
			}else{
				saveAreaButtonBaseList[i].color = selectOffColor;
			}
		}
	}

	private void setSaveStageIndex(int index){
		stageIndex = index;
		isSaveUpdate = false;

		for(int i = 0;i < saveStageButtonBaseList.Length;i++){
			if(i+1 == index){
				saveStageButtonBaseList[i].color = selectOnColor;
			}else{
				saveStageButtonBaseList[i].color = selectOffColor;
			}
		}
	}


	public	void	setAreaButton01(){
		setSaveAreaIndex(1);
	}
	public	void	setAreaButton02(){
		setSaveAreaIndex(2);
	}
	public	void	setAreaButton03(){
		setSaveAreaIndex(3);
	}
	public	void	setAreaButton04(){
		setSaveAreaIndex(4);
	}
	public	void	setAreaButton05(){
		setSaveAreaIndex(5);
	}

	public	void	setStageButton01(){
		setSaveStageIndex(1);
	}
	public	void	setStageButton02(){
		setSaveStageIndex(2);
	}
	public	void	setStageButton03(){
		setSaveStageIndex(3);
	}
	public	void	setStageButton04(){
		setSaveStageIndex(4);
	}
	public	void	setStageButton05(){
		setSaveStageIndex(5);
	}
	public	void	setStageButton06(){
		setSaveStageIndex(6);
	}
	public	void	setStageButton07(){
		setSaveStageIndex(7);
	}
	public	void	setStageButton08(){
		setSaveStageIndex(8);
	}

	public	void	setStageButton09(){
		setSaveStageIndex(9);
	}
	public	void	setStageButton10(){
		setSaveStageIndex(10);
	}

	public	void	setStageButton11(){
		setSaveStageIndex(11);
	}
	public	void	setStageButton12(){
		setSaveStageIndex(12);
	}
	public	void	setStageButton13(){
		setSaveStageIndex(13);
	}
	public	void	setStageButton14(){
		setSaveStageIndex(14);
	}
	public	void	setStageButton15(){
		setSaveStageIndex(15);
	}
	public	void	setStageButton16(){
		setSaveStageIndex(16);
	}
	public	void	setStageButton17(){
		setSaveStageIndex(17);
	}
	public	void	setStageButton18(){
		setSaveStageIndex(18);
	}

	public	void	setStageButton19(){
		setSaveStageIndex(19);
	}
	public	void	setStageButton20(){
		setSaveStageIndex(20);
	}
	public	void	setStageButton21(){
		setSaveStageIndex(21);
	}
	public	void	setStageButton22(){
		setSaveStageIndex(22);
	}
	public	void	setStageButton23(){
		setSaveStageIndex(23);
	}
	public	void	setStageButton24(){
		setSaveStageIndex(24);
	}
	public	void	setStageButton25(){
		setSaveStageIndex(25);
	}
	public	void	setStageButton26(){
		setSaveStageIndex(26);
	}

	public	void	setStageButton27(){
		setSaveStageIndex(27);
	}
	public	void	setStageButton28(){
		setSaveStageIndex(28);
	}
	public	void	setStageButton29(){
		setSaveStageIndex(29);
	}
	public	void	setStageButton30(){
		setSaveStageIndex(30);
	}

	/// <summary>
	/// Builds the slot path, e.g. area 3, stage 12 gives "0312.csv". A new file saves at once. An
	/// existing file first asks; the next OK with the slot unchanged overwrites. After saving,
	/// testPlayMessage offers a test play.
	/// </summary>
	public	void	saveUpdateCheck(){
		if(0 < areaIndex && areaIndex <= 5 &&  0 < stageIndex && stageIndex <= 30){
			string path = SystemEvent.getDirectoryPath("CSV")+(areaIndex/10).ToString()+(areaIndex%10).ToString()+(stageIndex/10).ToString()+(stageIndex%10).ToString()+".csv";
			if(SystemEvent.isFileExixts (path)){
				if(isSaveUpdate){
					saveStageData();
					windowTitleLabel.text = "上書き保存しました("+(areaIndex/10).ToString()+(areaIndex%10).ToString()+"-"+(stageIndex/10).ToString()+(stageIndex%10).ToString() +")";
					saveNameInputObj.SetActive (false);
					okButtonObj.SetActive (false);
					chancelButtonObj.SetActive (false);
					isSaveUpdate = false;
					StartCoroutine("testPlayMessage");

				}else{
					windowTitleLabel.text = "上書きしていいですか？";
					isSaveUpdate = true;
				}
			}else{
				saveStageData();
				windowTitleLabel.text = "保存しました("+(areaIndex/10).ToString()+(areaIndex%10).ToString()+"-"+(stageIndex/10).ToString()+(stageIndex%10).ToString() +")";
				saveNameInputObj.SetActive (false);
				okButtonObj.SetActive (false);
				chancelButtonObj.SetActive (false);
				isSaveUpdate = false;
				StartCoroutine("testPlayMessage");

			}

		}else{
			// Out of range leaves the window open so the user can pick again.
			windowTitleLabel.text = "指定範囲で入力してください";
			isSaveUpdate = false;
		}
	}

	private IEnumerator closeWindowWait(){

		Debug.Log ("closeWindowWait 1.5f");
		yield return new WaitForSeconds(1.5f);
		closeWindow();
	}

	/// <summary>
	/// Waits so the save message stays readable, then rebinds OK to start a test play of the slot
	/// just saved.
	/// </summary>
	private IEnumerator testPlayMessage(){
		yield return new WaitForSeconds(1.5f);
		windowTitleLabel.text = "プレイしますか？("+(areaIndex/10).ToString()+(areaIndex%10).ToString()+"-"+(stageIndex/10).ToString()+(stageIndex%10).ToString() +")";
		EventDelegate.Set(okButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(testPlayEvent));
		EventDelegate.Set(chancelButtonObj.GetComponent<UIEventTrigger>().onClick,new EventDelegate.Callback(closeWindow));
		okButtonObj.SetActive (true);
		chancelButtonObj.SetActive (true);
	}

	/// <summary>
	/// Converts the 1-based slot to the 0-based indices passed to MainGame_Master before loading
	/// the game scene.
	/// </summary>
	private void testPlayEvent(){
		MainGame_Master.setTestPlayModeType ();
		MainGame_Master.setStageIndex (areaIndex - 1, stageIndex - 1);
		Application.LoadLevel ("01MainGame");
	}


	/// <summary>
	/// One row per stageGroup child, rows joined by newlines, with no newline after the last row.
	/// The name column is what loadStageData uses to decide how to rebuild each object.
	/// </summary>
	public	void	saveStageData(){


		if(stageGroup.childCount == 0){

			Debug.Log ("Not Object");
			return;
		}


		string[] s = new string[5];
		s[0] = (areaIndex/10).ToString();
		s[1] = (areaIndex%10).ToString();
		s[2] = (stageIndex/10).ToString();
		s[3] = (stageIndex%10).ToString();
		s [4] = ".csv";
		string name = string.Join("",s);


		string directoryPath = SystemEvent.getDirectoryPath ("CSV");
		Debug.Log (directoryPath);
		/** ディレクトリの存在確認、無ければ作成 */
		SystemEvent.isDirectoryExists (directoryPath, true);
		directoryPath = directoryPath + name;

		List<string []> csvDatas = new List<string[]>();

		// Stores world position but local z rotation. InvariantCulture keeps '.' as the decimal
		// mark, matching the invariant float.Parse used when loading.
		foreach(Transform child in stageGroup){
			string[] tempdata = new string[5];
			tempdata[type] = child.name;
			tempdata[x] = child.position.x.ToString(CultureInfo.InvariantCulture);
			tempdata[y] = child.position.y.ToString(CultureInfo.InvariantCulture);
			tempdata[z] = child.position.z.ToString(CultureInfo.InvariantCulture);
			tempdata[r] = child.localRotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
			csvDatas.Add (tempdata);
		}

		string delimiter = ",";
		// This StreamWriter constructor replaces any existing file rather than appending.
		StreamWriter sw = new StreamWriter(directoryPath);
		int max =  csvDatas.Count;
		string[] output;

		for(int i = 0;i < max;i++){
			output = csvDatas[i];
			string outputtemp = string.Join( delimiter, output);
			if(i < max -1)
			{
				sw.WriteLine(outputtemp);
				Debug.Log(outputtemp);
			}else{
				sw.Write(outputtemp);		
				Debug.Log(outputtemp + "(LAST)");
			}
		}
		sw.Close();
	}
		
	//================================================================
	/** 現在のステージデータをロードするボタンを押したとき */
	public	void	loadStageDataButtonEvent(){
		openWindow(LOAD);
	}

	/// <summary>
	/// Called by a list button with its file path and slot numbers. Setting the save indices makes
	/// a later save target the same slot. A non-empty stage first asks to discard.
	/// </summary>
	public void loadStageButtonEvent(string dataPath,int areaIndex,int stageIndex){
		loadDataPath = dataPath;


		setSaveAreaIndex(areaIndex);
		setSaveStageIndex(stageIndex);
		if (stageGroup.childCount == 0) {
			loadStageData();
		} else {
			windowTitleLabel.text = "現在の作成は破棄します。";
			stageListObj.SetActive (false);
			saveNameInputObj.SetActive (false);
			okButtonObj.SetActive (true);
			chancelButtonObj.SetActive (true);
			regularStageListObj.SetActive (false);
			EventDelegate.Set (okButtonObj.GetComponent<UIEventTrigger> ().onClick, new EventDelegate.Callback (loadStageData));
			EventDelegate.Set (chancelButtonObj.GetComponent<UIEventTrigger> ().onClick, new EventDelegate.Callback (closeWindow));
		}

	}
	/// <summary>
	/// Clears the stage, reads the text from the source chosen by isRegular, then rebuilds one
	/// object per valid row, closes the window and shows the result.
	/// </summary>
	private void loadStageData(){
		objCrear ();
		string stage;
		if (isRegular) {
			string stageA = (regularAreaIndex / 10).ToString () + (regularAreaIndex % 10).ToString ();
			string stageB = (regularStageIndex / 10).ToString () + (regularStageIndex % 10).ToString ();
			string stageNum = stageA + stageB;
			stage = stageData (stageNum);
		} else {
			// ロードファイル パス直指定
			StreamReader reader = SystemEvent.getFile(loadDataPath).OpenText();
			// テキストファイルの内容を最後まで取得する

			stage = reader.ReadToEnd();
			// 閉じる
			reader.Close();
		}

		// Splitting on both characters leaves an empty entry between each CR and LF. The length
		// check below skips those entries.
		string[] lines = stage.Split( new char[]{'\r','\n'});
		string[] spData;
		Dictionary<string, GameObject> mList = new Dictionary<string, GameObject>();

		foreach (string line in lines)
		{
			// Skips lines shorter than 2 characters and lines starting with "//" or "##". Every
			// other line needs at least five comma-separated fields with invariant-culture numbers
			// in columns 1–4, or indexing or float.Parse throws.
			if(line.Length < 2 || line.Substring(0,2) == "//" || line.Substring(0,2) == "##"){
				
			}else{
				spData = line.Split(new char[]{','});
				string name = spData[type];
				// Rows whose name matches neither a prefab nor a block mesh are skipped.
				if(!createLoadList.ContainsKey(name) && !blockMeshList.ContainsKey(name)) continue;
				if(!mList.ContainsKey(name)){	
					mList.Add(name,(GameObject)Resources.Load("CreateModeObj/Block"));
				}

				Transform newObjTransform;

				// A prefab name takes precedence over a block mesh name.
				if(createLoadList.ContainsKey(name)){

					newObjTransform = ((GameObject)Instantiate(createLoadList[name],new Vector3(float.Parse(spData[x], CultureInfo.InvariantCulture),float.Parse(spData[y], CultureInfo.InvariantCulture),float.Parse(spData[z], CultureInfo.InvariantCulture)),Quaternion.Euler(new Vector3(0,0,float.Parse(spData[r], CultureInfo.InvariantCulture))))).transform;

				}else{

					// Blocks come from the generic Block resource and get their saved mesh
					// directly. Neighbour tiling is not recomputed, so the loaded look matches the
					// file.
					newObjTransform = ((GameObject)Instantiate(Resources.Load("CreateModeObj/Block"),new Vector3(float.Parse(spData[x], CultureInfo.InvariantCulture),float.Parse(spData[y], CultureInfo.InvariantCulture),float.Parse(spData[z], CultureInfo.InvariantCulture)),Quaternion.Euler(new Vector3(0,0,float.Parse(spData[r], CultureInfo.InvariantCulture))))).transform;
					newObjTransform.GetComponent<MeshFilter>().mesh = blockMeshList[name];
				}
				// Restores the saved name, which would otherwise end in "(Clone)", so saving again
				// writes the same type column.
				newObjTransform.name = name;




				newObjTransform.parent = stageGroup;
			}
		}
		mList = null;

		// Shows the indices without zero padding, e.g. "2-7".
		windowTitleLabel.text = areaIndex.ToString()+"-"+ stageIndex.ToString()+" をロードしました。";
		stageListObj.SetActive (false);
		saveNameInputObj.SetActive (false);
		okButtonObj.SetActive (false);
		chancelButtonObj.SetActive (false);
		regularStageListObj.SetActive (false);
		 StartCoroutine("closeWindowWait");
	}

	/// <summary>
	/// Loads the Resources text asset "StageData/" plus the four-digit number, and falls back to
	/// "StageData/0000" when that asset is missing.
	/// </summary>
	private string stageData(string stageNum){
		TextAsset tx = (TextAsset)Resources.Load("StageData/"+stageNum);

		if(tx == null){
			tx = (TextAsset)Resources.Load("StageData/0000");
		}
		return tx.text;
	}

	//================================================================
	/** 配置済みオブジェクト読み込み */
	public	void	loadRegularStageDataButtonEvent(){
		openWindow(LOAD_REGULAR);
	}

	/// <summary>
	/// Same highlighting rule as setSaveAreaIndex, without touching the overwrite flag.
	/// </summary>
	private void setLoadRegularAreaIndex(int index){
		regularAreaIndex = index;

		for(int i = 0;i < loadRegularAreaButtonBaseList.Length;i++){
			if(i+1 == index){
				loadRegularAreaButtonBaseList[i].color = selectOnColor;
			}else{
				loadRegularAreaButtonBaseList[i].color = selectOffColor;
			}
		}
	}

	private void setLoadRegularStageIndex(int index){
		regularStageIndex = index;

		for(int i = 0;i < loadRegularStageButtonBaseList.Length;i++){
			if(i+1 == index){
				loadRegularStageButtonBaseList[i].color = selectOnColor;
			}else{
				loadRegularStageButtonBaseList[i].color = selectOffColor;
			}
		}
	}


	public	void	setLoadRegularAreaButton01(){
		setLoadRegularAreaIndex(1);
	}
	public	void	setLoadRegularAreaButton02(){
		setLoadRegularAreaIndex(2);
	}
	public	void	setLoadRegularAreaButton03(){
		setLoadRegularAreaIndex(3);
	}
	public	void	setLoadRegularAreaButton04(){
		setLoadRegularAreaIndex(4);
	}
	public	void	setLoadRegularAreaButton05(){
		setLoadRegularAreaIndex(5);
	}

	public	void	setLoadregularStageButton01(){
		setLoadRegularStageIndex(1);
	}
	public	void	setLoadregularStageButton02(){
		setLoadRegularStageIndex(2);
	}
	public	void	setLoadregularStageButton03(){
		setLoadRegularStageIndex(3);
	}
	public	void	setLoadregularStageButton04(){
		setLoadRegularStageIndex(4);
	}
	public	void	setLoadregularStageButton05(){
		setLoadRegularStageIndex(5);
	}
	public	void	setLoadregularStageButton06(){
		setLoadRegularStageIndex(6);
	}
	public	void	setLoadregularStageButton07(){
		setLoadRegularStageIndex(7);
	}
	public	void	setLoadregularStageButton08(){
		setLoadRegularStageIndex(8);
	}

	public	void	setLoadregularStageButton09(){
		setLoadRegularStageIndex(9);
	}
	public	void	setLoadregularStageButton10(){
		setLoadRegularStageIndex(10);
	}
	public	void	setLoadregularStageButton11(){
		setLoadRegularStageIndex(11);
	}
	public	void	setLoadregularStageButton12(){
		setLoadRegularStageIndex(12);
	}
	public	void	setLoadregularStageButton13(){
		setLoadRegularStageIndex(13);
	}
	public	void	setLoadregularStageButton14(){
		setLoadRegularStageIndex(14);
	}
	public	void	setLoadregularStageButton15(){
		setLoadRegularStageIndex(15);
	}
	public	void	setLoadregularStageButtonBoss(){
		setLoadRegularStageIndex(16);
	}

	/// <summary>
	/// Loads at once when the stage is empty; otherwise asks first and binds OK to the load.
	/// </summary>
	public void loadRegularStageButtonEvent(){

		if (stageGroup.childCount == 0) {
			loadRegularStageData ();
		} else {
			windowTitleLabel.text = "現在の作成は破棄します。";
			stageListObj.SetActive (false);
			saveNameInputObj.SetActive (false);
			okButtonObj.SetActive (true);
			chancelButtonObj.SetActive (true);
			EventDelegate.Set (okButtonObj.GetComponent<UIEventTrigger> ().onClick, new EventDelegate.Callback (loadRegularStageData));
			EventDelegate.Set (chancelButtonObj.GetComponent<UIEventTrigger> ().onClick, new EventDelegate.Callback (closeWindow));
		}
	}
	/// <summary>
	/// Copies the regular selection into the save slot so a later save uses the same area-stage
	/// number, then loads with isRegular still true from openWindow.
	/// </summary>
	private void loadRegularStageData(){
		setSaveAreaIndex(regularAreaIndex);
		setSaveStageIndex(regularStageIndex);
		loadStageData ();
	}







	//================================================================
	public void objCrearButtonEvent(){
		// Opens the confirm only when there is something to clear.
		if(stageGroup.childCount != 0){
			openWindow(OBJ_CREAE);
		}
	}

	/// <summary>
	/// Destroy is deferred, so the children stay in stageGroup, and childCount stays the same,
	/// until the end of the frame.
	/// </summary>
	public void objCrear(){
		foreach(Transform child in stageGroup)
		{
			Destroy(child.gameObject);
		}
	}


	/** カメラタッチ操作 */
	private	void	cameraTouchCheck(){
		//================================================================
		if(Input.touchCount == 1){
			// タッチ中
			if(Input.GetTouch(0).phase == TouchPhase.Moved){
				// A one-finger drag adds velocity opposite to the finger's movement, scaled by
				// FLICK_SPEED plus the orthographic size, so panning is faster when zoomed out.
				// E.g. a delta of (20, 0) at size 5 gives val (0.2, 0) and force (-11, 0, 0).
				Vector2 val = Input.GetTouch(0).deltaPosition / 100f;
				Vector3 force = new Vector3(-val.x , -val.y, 0f) * (FLICK_SPEED + mainCam.orthographicSize);
				mainCam.GetComponent<Rigidbody>().velocity += force;

				// Caps horizontal speed at 1.5 times the camera's distance from z = 0. When the
				// cap applies, vertical and depth velocity are also set to zero.
				float maxVelocity = Mathf.Abs(mainCam.transform.position.z) * 1.5f;

				if(Mathf.Abs(mainCam.GetComponent<Rigidbody>().velocity.x) > maxVelocity){
					mainCam.GetComponent<Rigidbody>().velocity = new Vector3(Mathf.Sign(mainCam.GetComponent<Rigidbody>().velocity.x) * maxVelocity, 0f, 0f);
				}
			}
			//================================================================
		}else if(Input.touchCount == 2){

			// ピンチ開始
			if(Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began){
				// タッチ座標取得
				interval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

				// 効果音再生
				Sound.playSE("Sounds/SE_GetChick");
			}
			// タッチ中
			float tempInterval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

			// タッチ間の変化比率
			float scale = (tempInterval - interval) / ZOOM_SPEED;
			// 限界以内なら
			if(CAM_MIN_Z < mainCam.orthographicSize - scale && mainCam.orthographicSize - scale < CAM_MAX_Z) mainCam.orthographicSize -= scale;

			// Keeping the latest distance makes each frame's scale the change since the last
			// frame. Fingers spreading 150 px in one frame lower orthographicSize by 1 (zoom in),
			// applied only if the result stays strictly between CAM_MIN_Z and CAM_MAX_Z. The frame
			// scale follows the new size.
			interval = tempInterval;

			// カメラが移動するようにみせるため
			layoutCheckFlame.localScale = Vector3.one * mainCam.orthographicSize;
		}
	}

	/// <summary>
	/// createType decides what placement does: blocks re-tile with neighbours, items are simply
	/// placed, and other types become the dragged selectEnemy.
	/// </summary>
	public void selectListButtonEvent_Block(){
		createType = TYPE_BLOCK;
		changeSelectIcon (BLOCK);
	}
	public void selectListButtonEvent_Enemy_Bokan(){
		createType = TYPE_ENEMY;
		changeSelectIcon (ENEMY_BOKAN);
	}
	public void selectListButtonEvent_H_Enemy_Bokan(){
		createType = TYPE_ENEMY;
		changeSelectIcon (H_ENEMY_BOKAN);
	}
	public void selectListButtonEvent_Enemy_BigBokan(){
		createType = TYPE_ENEMY;
		changeSelectIcon (ENEMY_BIG_BOKAN);
	}
	public void selectListButtonEvent_H_Enemy_BigBokan(){
		createType = TYPE_ENEMY;
		changeSelectIcon (H_ENEMY_BIG_BOKAN);
	}
	public void selectListButtonEvent_Enemy_Toge(){
		createType = TYPE_ENEMY;
		changeSelectIcon (ENEMY_TOGE);
	}
	public void selectListButtonEvent_H_Enemy_Toge(){
		createType = TYPE_ENEMY;
		changeSelectIcon (H_ENEMY_TOGE);
	}
	public void selectListButtonEvent_Enemy_Pata(){
		createType = TYPE_ENEMY;
		changeSelectIcon (ENEMY_PATA);
	}
	public void selectListButtonEvent_H_Enemy_Pata(){
		createType = TYPE_ENEMY;
		changeSelectIcon (H_ENEMY_PATA);
	}

	public void selectListButtonEvent_Item_Coin(){
		createType = TYPE_ITEM;
		changeSelectIcon (ITEM_COIN);
	}

	/// <summary>
	/// The boss uses the enemy type, so after placement it is selected and can be dragged like an
	/// enemy.
	/// </summary>
	public void selectListButtonEvent_Area_Boss(){
		createType = TYPE_ENEMY;
		changeSelectIcon (AREA_BOSS);

	}
	public void selectListButtonEvent_Area_Goal(){
		createType = TYPE_EVENT;
		changeSelectIcon (AREA_GOAL);

	}

	/// <summary>
	/// Switches the prefab placed by createNewObj, shows only its icon, and closes the list.
	/// </summary>
	private void changeSelectIcon(int index){
		
		createObj = createObjList [index];
		for(int i = 0;i < selectIconObjList.Length;i++){
			if(i == index){
				selectIconObjList[i].SetActive(true);
			}else{
				selectIconObjList[i].SetActive(false);
			}
		}
		selectObjButtonObj.SetActive (true);
		selectObjList.SetActive (false);
		dataButtonListObj.SetActive (true);
	}



	public void	changeMakeMode(){
		makeTxt.color = Color.red;
		deleteTxt.color = Color.black;
		selectObjButtonObj.SetActive (true);
		selectObjList.SetActive (false);
		isDeleteMode = false;
		dataButtonListObj.SetActive (true);
	}
	/// <summary>
	/// isDeleteMode sends later taps and drags to deleteObj instead of placement. Hiding the object
	/// button keeps the list closed while deleting.
	/// </summary>
	public void changeDeleteMode(){
		makeTxt.color = Color.black;
		deleteTxt.color = Color.red;
		selectObjButtonObj.SetActive (false);
		selectObjList.SetActive (false);
		isDeleteMode = true;
		dataButtonListObj.SetActive (true);
	}

	public void selectObjButtonEvent(){
		selectObjButtonObj.SetActive (false);
		selectObjList.SetActive (true);
		dataButtonListObj.SetActive (false);
	}

	public void createPressEvent(){
		isPress = true;
	}

	public void createReleaseEvent(){
		isPress = false;
	}



	public void createTouchCheck ()
	{
		checkCreate(getInputWorldPos ());
	}

	/// <summary>
	/// Reads the first touch, so there must be at least one active touch.
	/// </summary>
	private Vector3 getInputWorldPos(){
		return SystemEvent.screenToWorldPoint (Camera.main, Input.touches [0].position, false);
	}

	/// <summary>
	/// Snaps the tap to a cell: x is rounded, y truncated plus 0.5, e.g. (2.6, 4.9) gives (3, 4.5,
	/// 0). A forward ray from 3 units in front of the cell finds what occupies it. An empty cell
	/// above y = 0 gets a new object unless in delete mode. An occupied cell is deleted in delete
	/// mode, or otherwise selected if it is an enemy.
	/// </summary>
	private void checkCreate (Vector3 tapPos)
	{
		Vector3 selectPos = new Vector3 ((int)(tapPos.x + 0.5f), (int)(tapPos.y) + 0.5f, 0);
		if (tmpSelectPos == selectPos) {
			return;
		}
		tmpSelectPos = selectPos;


		GameObject checkObj = SystemEvent.rayCastWorldPosToRay (selectPos + (Vector3.back * 3), Vector3.forward, 3.0f);

		if(checkObj == null && selectPos.y > 0){
			if(!isDeleteMode){
				Debug.Log("selectPos:" + selectPos.ToString());
				createNewObj(selectPos);
			}
		}else if(checkObj != null){
			if (isDeleteMode) {
				deleteObj (checkObj);
			} else {
				selectEnemy = null;
				if (checkObj.GetComponent<CreateObj> () != null) {
					if (checkObj.GetComponent<CreateObj> ().isEnemy) {
						selectEnemy = checkObj.transform;
					}
				}
			}
		}

	}

	/// <summary>
	/// Every new object is parented to stageGroup, which is what saveStageData writes.
	/// </summary>
	private void createNewObj(Vector3 selectPos){


		
		GameObject tmp = (GameObject)Instantiate(createObj,selectPos,Quaternion.Euler(Vector3.zero));
		if (createType == TYPE_BLOCK) {
			List<GameObject> checkBlockList = new List<GameObject> ();
			checkBlockList.Add (tmp);
			// The inner pass tiles the new block and returns its block neighbours. The outer pass
			// re-tiles those neighbours so their edges match. Blocks further away are not updated.
			checkBlockType(checkBlockType(checkBlockList));
			tmp.transform.position = selectPos;
		} else {
			// Uses the prefab name rather than the clone name so the saved type matches a
			// createLoadList key.
			tmp.name = createObj.name;
			if(createType == TYPE_ITEM){
				tmp.transform.position = selectPos;
			}else{
				selectEnemy = tmp.transform;
				// Non-item objects sit 0.5 below the cell centre, on the integer y, e.g. cell (3,
				// 4.5) places the enemy at (3, 4).
				selectEnemy.position = selectPos + new Vector3 (0, -0.5f, 0);
			}
		}
		tmp.transform.parent = stageGroup;





		
	}

	/// <summary>
	/// Needs a CreateObj component on the hit object. For a block, the first pass collects its
	/// neighbours. Deactivating it keeps later raycasts from hitting it, because Destroy is
	/// deferred, so the second pass re-tiles the neighbours as if it were already gone.
	/// </summary>
	private void deleteObj(GameObject delObj){
		if(delObj.GetComponent<CreateObj>().isBlock){
				List<GameObject> checkList = new List<GameObject> ();
			checkList.Add(delObj);
				checkList = checkBlockType(checkList);
			delObj.SetActive(false);
				checkBlockType(checkList);
			}
			Destroy(delObj);
	}

	/// <summary>
	/// Ray hits that are not blocks count as empty; every object hit must have CreateObj. The mesh
	/// family comes from the up, left and right neighbours; the down neighbour is only returned so
	/// the block below can change from a top to a centre look. The returned list can repeat
	/// objects.
	/// </summary>
	private List<GameObject> checkBlockType (List<GameObject> checkObjList)
	{
		List<GameObject> updateList = new List<GameObject>();
		foreach(GameObject obj in checkObjList){
			// Setting name on this MeshFilter renames its GameObject. That name becomes the saved
			// type and the blockMeshList key when loading.
			MeshFilter mesh = obj.GetComponent<MeshFilter>();
			GameObject upBox;
			GameObject downBox;
			GameObject leftBox;
			GameObject rightBox;
			
			//上と右と左
			Vector3 checkPos = obj.transform.position;
			upBox = SystemEvent.rayCastWorldPosToRay(checkPos,Vector3.up,1.0f);
			if(upBox == null || !upBox.GetComponent<CreateObj>().isBlock){
				upBox = null;
			}
			downBox = SystemEvent.rayCastWorldPosToRay(checkPos,Vector3.down,1.0f);
			if(downBox == null || !downBox.GetComponent<CreateObj>().isBlock){
				downBox = null;
			}
			leftBox = SystemEvent.rayCastWorldPosToRay(checkPos,Vector3.left,1.0f);
			if(leftBox == null || !leftBox.GetComponent<CreateObj>().isBlock){
				leftBox = null;
			}
			rightBox = SystemEvent.rayCastWorldPosToRay(checkPos,Vector3.right,1.0f);
			if(rightBox == null || !rightBox.GetComponent<CreateObj>().isBlock){
				rightBox = null;
			}
			
			// With no block above: no side or both sides use the Top pool, only a right neighbour
			// uses TopLeft, and only a left neighbour uses TopRight. With a block above, the same
			// cases use Center, Left and Right. A random variant is chosen each time.
			if(upBox == null){
				if(leftBox == null){
					if(rightBox == null){
						int num = UnityEngine.Random.Range(0,blockTop_MeshList.Length);
						mesh.mesh = blockTop_MeshList[num];
						mesh.name = blockTop_NameList[num];
					}else{
						updateList.Add(rightBox);
						int num = UnityEngine.Random.Range(0,blockTopLeft_MeshList.Length);
						mesh.mesh = blockTopLeft_MeshList[num];
						mesh.name = blockTopLeft_NameList[num];
					}
				}else{
					updateList.Add(leftBox);
					if(rightBox == null){
						int num = UnityEngine.Random.Range(0,blockTopRight_MeshList.Length);
						mesh.mesh = blockTopRight_MeshList[num];
						mesh.name = blockTopRight_NameList[num];
					}else{
						updateList.Add(rightBox);
						int num = UnityEngine.Random.Range(0,blockTop_MeshList.Length);
						mesh.mesh = blockTop_MeshList[num];
						mesh.name = blockTop_NameList[num];
					}
				}
			}else{
				updateList.Add(upBox);
				if(leftBox == null){
					if(rightBox == null){
						int num = UnityEngine.Random.Range(0,blockCenter_MeshList.Length);
						mesh.mesh = blockCenter_MeshList[num];
						mesh.name = blockCenter_NameList[num];
					}else{
						updateList.Add(rightBox);
						int num = UnityEngine.Random.Range(0,blockLeft_MeshList.Length);
						mesh.mesh = blockLeft_MeshList[num];
						mesh.name = blockLeft_NameList[num];
					}
				}else{
					updateList.Add(leftBox);
					if(rightBox == null){
						int num = UnityEngine.Random.Range(0,blockRight_MeshList.Length);
						mesh.mesh = blockRight_MeshList[num];
						mesh.name = blockRight_NameList[num];
					}else{
						updateList.Add(rightBox);
						int num = UnityEngine.Random.Range(0,blockCenter_MeshList.Length);
						mesh.mesh = blockCenter_MeshList[num];
						mesh.name = blockCenter_NameList[num];
					}
				}
			}
			
			if(downBox != null){
				updateList.Add(downBox);
			}
		}
		return updateList;
	}
}
