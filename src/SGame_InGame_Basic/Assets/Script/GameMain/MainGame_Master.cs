/*
 * Runs one in-game stage: Awake reads the chosen character from PlayerPrefs, keeps or destroys the
 * boss object and gives the start callback to a ready panel, then Start spawns and sets up the
 * player. LateUpdate moves the camera after the player, choosing among three lerp speeds by start
 * state and whether the player has left a band of the screen. Static area, stage and mode values
 * are set from elsewhere and read in Awake and init. Start, game-over and clear events flip
 * isGameStart and the touch area and pass on to GameMainUIPanel, while press and release pass
 * jumps to the character.
 */
using UnityEngine;

public class MainGame_Master : MonoBehaviour
{
    //主人公パラメータ
    private const float DASH_SPEED = 3.0f;
    private const float DASH_SPEED_LIMIT = 7.2f;
    private const float JUMP_POW = 10.0f;
    private const float HIGH_JUMP_POW = 70.0f; //最高重力-35f時☆2,3チャレンジ分の壁ジャン成功数分の値
    private const float HIGH_JUMP_TIME_LIMIT = 0.2f; //ジャンプボタン押下状態
    private const float FLYING_POW = 110.0f;	//最高重力-35f時☆3クリア分の壁ジャン成功数分の値
    private const float GRAVITY_LIMIT = -35.0f;

	//MainGame_Master
	void Awake()
	{
		_mainGame_Master = this;
		// Falls back to index 0 when no character was ever saved.
		CHARACTER_INDEX = PlayerPrefs.GetInt("selectCharaIndex", 0);
		
		//ボスオブジェクトの表示、破棄
		if(STAGE_INDEX == 15)
		{
			// STAGE_INDEX is static, so setStageIndex must run before this Awake for stage 15 to
			// keep the boss.
			bossObjTEST.SetActive(true);
		}
		else
		{
			Destroy(bossObjTEST);
		}

        //GameStartReadyパネルにゲームスタートイベント登録
		GameObject gameStartReadyPanel = NGUITools.AddChild(this.gameObject, Resources.Load("UI/UI_GameStartReadyPanel") as GameObject);
		// The callback uses pChara and touchAreaObj; pChara is assigned in init, which Start
		// calls.
		gameStartReadyPanel.GetComponent<GameStartReadyPanel>().setGameStartEvent(gameStartEvent);
        // 不要になったアセットの破棄
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        init();
    }
	
    //ゲーム初期化関数
    void init()
	{
		Time.timeScale = 1.0f;	//時間経過速度
		
		//カメラ取得
		mainCam = Camera.main;
		mainCamTransform = mainCam.transform;
		
        // キャラクター生成用のパスを選択するようにtmpCharacterIndexも同時に格納
        string tmpCharacterIndex = (CHARACTER_INDEX / 10).ToString() + (CHARACTER_INDEX % 10).ToString();

		// Stores 2 under the key for this character, e.g. "chara07".
		PlayerPrefs.SetInt ("chara" + tmpCharacterIndex, 2);

        //プレイキャラクター生成
        pCharaObj = (Instantiate(Resources.Load("Character/PlayerCharacter" + tmpCharacterIndex)) as GameObject).transform;
        pCharaObj.position += Vector3.up * 30;//スタートシーンの在る高さ
        pChara = pCharaObj.GetComponent<PlayerCharacter>();
        pChara.init(CHARACTER_INDEX, DASH_SPEED, DASH_SPEED_LIMIT, JUMP_POW, HIGH_JUMP_POW, HIGH_JUMP_TIME_LIMIT, FLYING_POW, GRAVITY_LIMIT);

        //初回起動時チュートリアル表示処理
        if (AREA_INDEX == 0 && STAGE_INDEX == 0) {

            // The tutorial flag is set only for area 0, stage 0 outside hard mode.
            if (!isHardMode)
            {
                pChara.isTutorial = true;
            }
        }

        //タッチエリア無効
        touchAreaObj.SetActive(false);
    }

    //カメラ
    Camera mainCam;
    //カメラの高さ基準
    Transform mainCamTransform;
    
    //プレイキャラ
    Transform pCharaObj;
    PlayerCharacter pChara;
    //カメラ位置
	public Vector3 camPos = new Vector3(4.0f,7.0f,-18.0f);					//一枚絵背景用
    public Vector3 camBossPos = new Vector3(-3.0f, 7.0f, -20.0f);			//ボスイベント用
    public Vector3 camTargetPos = new Vector3(0,0,0);
    public Vector3 camGoalPos = new Vector3(0.5f, 2.9f, -9.0f);

    //ボスイベント中判別
    public bool isBossEvent;

	void Update()
	{
	}


    /*
     * カメラ追従開始
     */
    public void setIsLand(bool isLand)
    {
        // Landing clears the height-limit flag so the next LateUpdate tracks the player on all
        // axes again.
        this.isLand = isLand;
        if (isLand)
            isSkyHeightLimit = false;
    }
    /**
     *  更新されたカメラ位置情報をもとにカメラを補間移動する。
     **/
    void LateUpdate()
    {
        // 地上からならカメラのトラッキングオフ
        Vector3 cp;
        Vector3 cPos;

        // Bossイベント中
        if (isBossEvent)
        {
            cPos = camBossPos;
        }
        else
        { // 通常時
            cPos = camPos;
        }

        // Landed, at the limit or before start: the camera targets the full player position plus
        // the offset, Y included.
        if (isLand || isSkyHeightLimit || !isGameStart)
        {
            cp = pCharaObj.position + cPos;
        }
        else
        {
            float tPCharaScreenY = mainCam.WorldToScreenPoint(pCharaObj.position).y;
            // With a 1000-pixel-high screen, the flag is set when the player is below 200 or above
            // 700 pixels, switching the next frame to full tracking at the slower 2.64 rate.
            isSkyHeightLimit = (tPCharaScreenY < Screen.height * pScreenBottomLimit ||
                                tPCharaScreenY > Screen.height * pScreenTopLimit);

            //カメラポジション追従更新処理
			cp = new Vector3(pCharaObj.position.x, mainCamTransform.position.y, pCharaObj.position.z) + new Vector3(cPos.x, 0, cPos.z);	//何故かY軸の処理が反映されていない様子
		}
		//カメラの高さをキャラの高さに応じて比例させる
		cp += new Vector3(0, 0, -pCharaObj.position.y * camHeightZoom);

		//原点下限チェック
		if(cp.y < 0.1f) { cp.y = 0.1f; }

        //カメラ移動方法
        // スタート前
        if (!isGameStart)
        {
			// 初期起動時の移動
			mainCamTransform.position = Vector3.Lerp(mainCamTransform.position, cp, 8.8f * Time.deltaTime);
		}
        else if (isSkyHeightLimit)
        { //最高到達点に上がった時用の移動
			// Lerp takes speed times deltaTime of the gap each frame, e.g. 2.64 at 60 fps moves
			// about 4.4% of the way.
			mainCamTransform.position = Vector3.Lerp(mainCamTransform.position, cp, 2.64f * Time.deltaTime);	//カメラ移動（ゲーム中時：最高高度）
        }
        else
        { 
			//カメラ移動（ゲーム中）
			mainCamTransform.position = Vector3.Lerp(mainCamTransform.position, cp, camSpeed * Time.deltaTime);
		}
		
		//カメラ回転方向
		if(!isGameStart)
		{
			// Rotation is eased only before start; afterwards the camera keeps whatever rotation
			// it had.
			Quaternion qua = Quaternion.LookRotation(pCharaObj.position + camTargetPos - mainCamTransform.position);
			mainCamTransform.rotation = Quaternion.Slerp(mainCamTransform.rotation, qua, 8.8f * Time.deltaTime);
		}
    }

    /*
     * 外部調整用関数
     */
    //ゲームスタート判別
    private bool isGameStart;
    public bool getIsGameStart()
    {
        return isGameStart;
    }

    //ゲーム内空中の最高カメラ高さ制限
    private const float pScreenTopLimit = 0.7f;
    private const float pScreenBottomLimit = 0.2f;
    private const float camSpeed = 2.2f;
    private const float camHeightZoom = 0.14f;
    private bool isLand;
    private bool isSkyHeightLimit;

    //開始時タッチエリア
    public GameObject touchAreaObj;
    public GameObject bossObjTEST = null;
	
	//AREA_INDEX
	private static int AREA_INDEX;
	public static int getAreaIndex()
	{
		return AREA_INDEX;
	}
	//STAGE_INDEX
	private static int STAGE_INDEX;
	public static int getStageIndex()
	{
		return STAGE_INDEX;
	}
	//isHardMode
	public static bool isHardMode { get { return modeType % 2 == 1; } }

    /// <summary>
    /// Values run 0 to 3; odd values 1 and 3 make isHardMode true.
    /// </summary>
    public static int modeType
    {
        private set;
        get;
    }

    //プレイヤーID
    private int CHARACTER_INDEX;

    //外部調整ゲーム開始関数
	public static void setStageIndex(int areaIndex, int stageIndex)
	{
        AREA_INDEX = areaIndex;
		STAGE_INDEX = stageIndex;
	}

    public static void changeModeType()
    {
        modeType++;
        // Cycles 0→1→2→3→0.
        if (modeType > 3)
        {
            modeType = 0;
        }
    }

    public static void setTestPlayModeType()
    {
        // 2 is even, so this mode is not hard mode.
        modeType = 2;
    }

    public static void setNomalPlayModeType()
    {
        modeType = 0;
    }

    /// <summary>
    /// Static handle to the live instance, set in Awake and cleared in OnDestroy.
    /// </summary>
    public static MainGame_Master _mainGame_Master;

    //ゲームスタート
    private void gameStartEvent()
    {
        //ゲームスタート判別フラグ
        isGameStart = true;

        //キャラゲーム開始イベント呼び出し
        pChara.playStart();

        //ゲームメインUIにゲームスタートイベント
        GameMainUIPanel._gameMainUIPanel.gameStartEvent();

        //プレイヤータッチエリア有効化
        touchAreaObj.SetActive(true);
    }

    //ゲームオーバー
    public void gameOverEvent()
    { 
        //ゲームスタートフラグ消去
        isGameStart = false;

        //タッチエリア無効
        touchAreaObj.SetActive(false);

        //ゲームメインUIにゲームオーバーイベント
        GameMainUIPanel._gameMainUIPanel.gameOverEvent();
    }

    //ゲームクリア
    public void gameClearEvent(bool isTutorial)
    {
        //ゲームスタートフラグ消去
        isGameStart = false;

        //タッチエリア無効
        touchAreaObj.SetActive(false);

        //ゲームメインUIにゲームクリアイベント
        GameMainUIPanel._gameMainUIPanel.gameClearEvent(isTutorial);

        // Animates camPos toward camGoalPos over 1.2 s through clearCamPos; with isGameStart now
        // false, LateUpdate follows that changing offset at the 8.8 rate.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", camPos, "to", camGoalPos, "time", 1.2f, "onupdate", "clearCamPos", "easetype", iTween.EaseType.easeOutElastic));
    }
	private void clearCamPos(Vector3 value)
	{
		camPos = value;
	}

    public void pressEvent()
    {
        pChara.jump();
    }

    public void releaseEvent() { pChara.jumpEnd(); }
    public void tapEvent()
    {
    }

    void OnDestroy()
    {
        _mainGame_Master = null;
    }
}
