/*
 * Drives the stage-select screen. It builds a per-area table of stage boxes, shows or hides an
 * area's boxes and boss coin, and passes touch press and drag to SelectUI_Master for scrolling.
 * isStageCamLock and the colliders in stageSelectColliderList gate input, and inputLock and
 * inputUnlock switch both together. onStartActive reads the saved value of the area's stage-15 key
 * and chooses a boss-coin opening, a move to the next area, or direct input activation. StageTag,
 * also defined here, shows one stage's lock, number, new and comment state and starts that stage
 * on tap.
 */
using UnityEngine;

public class StageSelectPanel : MonoBehaviour {

  /// <summary>
  /// Assigned in Awake and cleared in OnDestroy.
  /// </summary>
  public static StageSelectPanel _stageSelectPanel;

  private Vector3 camMove = Vector3.zero;	//カメラの移動量

  private Camera mainCam;
  private Rigidbody mainCamRigidBody;

  private const float echoStopVelocity = 3f;	//余韻が停止する速度
  private const float FLICK_SPEED = 50f;	//フリック時のスピード
  private const float ZOOM_SPEED = 150f;	//ズーム時のスピード

  private const float CAM_MAX_Z = 18f;
  private float CAM_MIN_Z;

  private int areaIndex;
  private Vector3 stageSelectCamPos;
  private Vector3 stageSelectCamLookTarget;

  public AreaSymbolObj[] areaSymbolObjList;
  public BossCoin[] bossCoinList;
  /// <summary>
  /// Indexed as [area][stage] and copied from each area symbol's own box list. Entries may be null,
  /// and every loop over it skips them.
  /// </summary>
  private StageSelectBox[][] stageBoxList;

  public GameObject characterSelectObj;
  public GameObject[] characterList;

  public Collider[] stageSelectColliderList;

  /// <summary>
  /// While true, Update, OnPress and OnDrag ignore input.
  /// </summary>
  private bool isStageCamLock = false;	//カメラロック
  /// <summary>
  /// Becomes true only after the character tutorial window finishes sliding in. Until then
  /// charatutorialCloseEvent does nothing.
  /// </summary>
  private bool isOpenCharaTutorial = false;	//キャラチュートリアル
  private bool isDrag = false;

  private bool isCamMove = false;
  /// <summary>
  /// While true, Update calls SelectUI_Master.dragEcho every frame and keeps its return value. The
  /// flick therefore continues until dragEcho reports false.
  /// </summary>
  private bool isDragEcho = false;

  private float tmpTouchPosX;

  public GameObject characterSelectDragObj;	//キャラドラッグオブジェ

  public GameObject stageTutorialObj;	//ステージセレクト用チュートリアルオブジェ
  public GameObject stageTutorialWindowObj;	//ステージセレクト用ウィンドウ
  public GameObject stageTutorialMaskObj;	//ステージセレクト用マスクオブジェ

  public GameObject charaTutorialObj;	//キャラセレクト用チュートリアルオブジェ
  public GameObject charaTutorialWindowObj;	//キャラセレクト用ウィンドウ

  public UILabel stageModeLabel;	//ステージモードセレクトラベル

  public bool isNewClearEvent;	//クリアしたステージが新規ステージのときのフラグ
  public bool isGemCountMax;	//宝石最大数と一緒に取った場合のフラグ

  private bool isStageEvent = false;

  private float interval;

  void Awake() {
    _stageSelectPanel = this;
    mainCam = Camera.main;
    // Because the panel deactivates itself here, Start runs only after init reactivates it.
    gameObject.SetActive( false );
  }

  void Start () {
    stageTagInit();
    // Input starts locked. It is unlocked only when the character selector finishes its slide-in
    // (resetChara) or the stage tutorial window finishes opening.
    inputLock();
    characterSelectObj.SetActive(false);	//characterSelectの余剰分を非表示
    // 500 - 670 gives local y -170, below the resting y of 0 that inputActive tweens to.
    // offStageActive resets the selector to this same position.
    characterSelectObj.transform.localPosition = new Vector3( 0f, 500 - 670, 0f );
    AdController._AdController.showBanner();
  }

  public void init() {
    gameObject.SetActive( true );
  }

  //StageTagのリストを生成
  public void stageTagInit() {
    // Needs areaSymbolObjList to be filled before Start. After building the table, it applies the
    // current mode's label and box colours.
    stageBoxList = new StageSelectBox[ areaSymbolObjList.Length ][];
    for (int i = 0; i < stageBoxList.Length; i++) {
      stageBoxList[ i ] = new StageSelectBox[ areaSymbolObjList[i].stageSelectBoxList.Length ];
      for (int j = 0; j < areaSymbolObjList[i].stageSelectBoxList.Length; j++) {
        stageBoxList[ i ][ j ] = areaSymbolObjList[i].stageSelectBoxList[j];
      }
    }
    setStageMode( MainGame_Master.modeType );
  }

  public void changeStageMode() {
    // Advances the global mode first, then reapplies the label and box colours for the new value.
    MainGame_Master.changeModeType();
    setStageMode( MainGame_Master.modeType );
  }

  /// <summary>
  /// Modes 0 to 3 set the label, and any other value leaves it as it was. Boxes treat odd modes as
  /// hard: mode 3 gives 3 % 2 = 1, so they receive true.
  /// </summary>
  private void setStageMode( int modeType ) {
    switch( modeType ) {
      case 0:	//Normal
        stageModeLabel.text = "ノーマル";
        stageModeLabel.color = Color.black;
        break;
      case 1:	//Hard
        stageModeLabel.text = "ハード";
        stageModeLabel.color = Color.red;
        break;
      case 2:	//MyStageNormal
        stageModeLabel.text = "自作ノーマル";
        stageModeLabel.color = Color.blue;
        break;
      case 3:	//MyStageHard
        stageModeLabel.text = "自作ハード";
        stageModeLabel.color = Color.magenta;
        break;
      default:
        break;
    }
    foreach( StageSelectBox[] stageSelectBoxList in stageBoxList ) {
      foreach( StageSelectBox stageSelectBox in stageSelectBoxList ) {
        if( stageSelectBox != null ) {
          stageSelectBox.setStageMode( modeType % 2 == 0 ? false : true );
        }
      }
    }
  }

//タイトル画面から最終プレイエリアに飛ぶメソッド
  public void onStartActive( int areaIndex ) {
    onStageActive( areaIndex );
    CharacterSelect._characterSelect.selectPosReset();

    // Two-digit area plus stage 15; for example, areaIndex 3 gives "stage_03-15".
    string key = "stage_" + (areaIndex / 10).ToString() + (areaIndex % 10).ToString() + "-15";
    // A value of 1 plays the boss coin opening once and raises the value to 2 so it does not
    // repeat. inputActive is handed to the coin as its opening-end action.
    if( PlayerPrefs.GetInt( key, 0 ) == 1 ) {
      isStageEvent = true;
      PlayerPrefs.SetInt( key, 2 );
      if( bossCoinList[ areaIndex ] != null ) {
        bossCoinList[ areaIndex ].setOpenEndActiveAction( inputActive );
        bossCoinList[ areaIndex ].openEvent();
      }
    } else if( areaIndex < areaSymbolObjList.Length - 1 && PlayerPrefs.GetInt( key, 0 ) == 3 ) {
      ++areaIndex;
      PlayerPrefs.SetInt( "LastPlayAreaIndex", areaIndex );
      isStageEvent = true;
      PlayerPrefs.SetInt( key, 4 );
      OnDragStart();
      iTween.MoveTo( mainCam.gameObject, iTween.Hash(
        "x", areaSymbolObjList[ areaIndex ].transform.position.x,
        "time", 0.4f,
        "oncompletetarget", gameObject,
        "oncomplete", "nextAreaEvent"
      ) );
    } else if( isNewClearEvent && !isGemCountMax ) {
      isNewClearEvent = false;
    } else {
      inputActive();
    }
  }

  /// <summary>
  /// Runs as the camera tween's completion callback and reads the area saved by onStartActive. The
  /// final area gets the last-message variant. In both cases openAreaEndEvent is passed to the
  /// message as its end action.
  /// </summary>
  private void nextAreaEvent() {
    areaSymbolObjList[ PlayerPrefs.GetInt( "LastPlayAreaIndex", 0 ) ].openEvent();
    int index = PlayerPrefs.GetInt( "LastPlayAreaIndex", 0 );
    if( index == areaSymbolObjList.Length - 1 ) {
      NGUITools.AddChild( transform.parent.gameObject, (GameObject)Resources.Load( "UI/UI_OpenAreaMessage" ) ).GetComponent<OpenAreaMessage>().setLastMessageAction( openAreaEndEvent );
    } else {
      NGUITools.AddChild( transform.parent.gameObject, (GameObject)Resources.Load( "UI/UI_OpenAreaMessage" ) ).GetComponent<OpenAreaMessage>().setMessageAction( index, openAreaEndEvent );
    }
  }

  //ステージオープンイベント終了
  public void openAreaEndEvent() {
    // Restores input, turns on the drag echo so Update keeps calling dragEcho, and releases
    // SelectUI_Master's press state.
    inputActive();
    isDragEcho = true;
    SelectUI_Master._selectUI_Master.press( false );
  }

  public void inputActive() {
    //入力有効
    MenuPanel._menuPanel.menuButtonIn();
    // Until StageTutorial is saved as nonzero, the stage tutorial shows instead of the character
    // selector. Input then stays locked until stageTutorilaOpenEnd.
    if( PlayerPrefs.GetInt( "StageTutorial", 0 ) == 0 ) {
      //チュートリアル
      stageTutorialObj.SetActive( true );
    } else {
      // Bounces the selector from local y -170 up to 0. resetChara runs when it lands and unlocks
      // input.
      iTween.MoveTo( characterSelectObj, iTween.Hash(
        "y", 0,
        "time", 0.5f,
        "islocal", true,
        "easetype", iTween.EaseType.easeOutBounce,
        "oncompletetarget", gameObject,
        "oncomplete", "resetChara"
      ) );
      characterSelectObj.SetActive( true );
    }
    Sound.playSE( "Sounds/SE_ItemGet" );
  }

  private void resetChara() {
    inputUnlock();
    // The first time, this opens the character tutorial and sets CharaTutorial to 1. Later calls
    // go straight to checkBonusChara, which the tutorial's close handler also calls.
    if( PlayerPrefs.GetInt( "CharaTutorial", 0 ) != 0 ) {
      CharacterSelect._characterSelect.checkBonusChara();
    } else {
      charaTutorial();
      PlayerPrefs.SetInt( "CharaTutorial", 1 );
    }
  }

  //エリアごとのステージオブジェを登場させるメソッド
  public void onStageActive( int areaIndex ) {
    // Stores the area so that OnDragStart later hides this same area's boxes. areaIndex must be a
    // valid index in both stageBoxList and bossCoinList.
    this.areaIndex = areaIndex;
    foreach( StageSelectBox box in stageBoxList[ areaIndex ] ) {
      if( box != null ) {
        box.scaleIn();
      }
    }
    if( bossCoinList[ areaIndex ] != null ) {
      bossCoinList[ areaIndex ].scaleIn();
    }
  }


  //ステージオブジェを非表示
  public void offStageActive() {
    // Unlike onStageActive, this hides the boxes of every area and every boss coin. It also resets
    // the selector and locks input.
    foreach( StageSelectBox[] stageSelectBoxList in stageBoxList ) {
      foreach( StageSelectBox stageSelectBox in stageSelectBoxList ) {
        if( stageSelectBox != null ) {
          stageSelectBox.scaleOut();
        }
      }
    }
    foreach( BossCoin bossCoin in bossCoinList ) {
      if( bossCoin != null ) {
        bossCoin.scaleOut();
      }
    }
    characterSelectObj.SetActive(false);	//characterSelectの余剰分を非表示
    characterSelectObj.transform.localPosition = new Vector3( 0f, 500 - 670, 0f );
    inputLock();
    Sound.playSE( "Sounds/SE_ItemGet" );
  }

  void Update () {
    // Flick inertia runs only while the camera is unlocked.
    if( !isStageCamLock )	//カメラロックで入力無効状態でない
      if( isDragEcho ) {
        isDragEcho = SelectUI_Master._selectUI_Master.dragEcho();	//余韻のフリック
      }
  }

  public void OnPress( bool isDown ) {
    if( isStageCamLock ) { return; }
    SelectUI_Master._selectUI_Master.press( isDown );
    // Releasing the touch starts the drag echo, and pressing stops it.
    isDragEcho = !isDown ? true : false;
  }

  public void OnDragStart() {
    // Does nothing until "stage_00-15" holds 3 or more. After that, starting a drag hides the
    // current area's boxes and every boss coin.
    if( PlayerPrefs.GetInt( "stage_00-15", 0 ) < 3 ) { return; }
    foreach( StageSelectBox box in stageBoxList[ areaIndex ] ) {
      if( box != null ) {
        box.scaleOut();
      }
    }
    foreach( BossCoin bossCoin in bossCoinList ) {
      if( bossCoin != null ) {
        bossCoin.scaleOut();
      }
    }
  }

  public void OnDrag( Vector2 delta ) {
    if( isStageCamLock ) { return; }
    SelectUI_Master._selectUI_Master.drag( delta );
  }

  public void OnDragEnd() {

  }

  private void stageCamLock() {
    isStageCamLock = true;
  }

  //カメラのロック解除
  public void stageCamUnlock() {
    isStageCamLock = false;
  }

  /// <summary>
  /// inputUnlock reverses both steps.
  /// </summary>
  public void inputLock() {
    stageCamLock();
    foreach( Collider col in stageSelectColliderList ) {
      col.enabled = false;
    }
  }

  public void inputUnlock() {
    stageCamUnlock();
    foreach( Collider col in stageSelectColliderList ) {
      col.enabled = true;
    }
  }



  //チュートリアル関連(for Unity)

  //ステージ選択用チュートリアル
  public void stageTutorial() {
    stageTutorialObj.SetActive( true );
  }

  //ステージ選択用チュートリアルウィンドウオブジェを開く
  public void stageTutorialOpenWindow() {
    // Converts the first stage box of the first area to a UI-layer point, with a -0.24 z offset,
    // so the tutorial mask sits over it. The mask keeps its own z.
    Vector3 pos = SystemEvent.worldToScreenUIPoint( areaSymbolObjList[ 0 ].stageSelectBoxList[ 0 ].transform, mainCam, transform.parent, UICamera.mainCamera, new Vector3( 0, 0, -0.24f ) );
    stageTutorialMaskObj.transform.localPosition = new Vector3( pos.x, pos.y, stageTutorialMaskObj.transform.localPosition.z );
    // The window tweens from local y -450 back to where it is. iTween calls the oncomplete method
    // by its string name, so that string must match stageTutorilaOpenEnd exactly.
    iTween.MoveFrom( stageTutorialWindowObj, iTween.Hash(
      "y", -450,
      "time", 0.4f,
      "islocal", true,
      "oncompletetarget", gameObject,
      "oncomplete", "stageTutorilaOpenEnd",
      "easetype", iTween.EaseType.easeOutBack
    ) );
    stageTutorialWindowObj.SetActive( true );
  }

  //ステージ選択用チュートリアルウィンドウオブジェがスライドし終わった
  public void stageTutorilaOpenEnd() {
    // On the tutorial path, this is the only place input is unlocked.
    stageTutorialMaskObj.SetActive( true );
    inputUnlock();
  }

  //キャラセレクト用チュートリアル
  public void charaTutorial() {
    charaTutorialObj.SetActive( true );
  }

  //キャラセレクト用チュートリアルウィンドウオブジェを開く
  public void charaTutorialOpenEvent() {
    // Same slide-in as the stage tutorial window. The close button starts working only once
    // activeCharaTutorialButton runs.
    iTween.MoveFrom( charaTutorialWindowObj, iTween.Hash(
      "y", -450,
      "time", 0.4f,
      "islocal", true,
      "oncompletetarget", gameObject,
      "oncomplete", "activeCharaTutorialButton",
      "easetype", iTween.EaseType.easeOutBack
    ) );
    charaTutorialWindowObj.SetActive( true );
  }

  //キャラセレクト用チュートリアルウィンドウオブジェがスライドし終わってたら閉じられるようにする
  public void activeCharaTutorialButton() {
    isOpenCharaTutorial = true;
  }

  //キャラセレクト用チュートリアルウィンドウオブジェを閉じる
  public void charatutorialCloseEvent() {
    // Taps are ignored until the slide-in has finished.
    if( isOpenCharaTutorial ) {
      charaTutorialObj.SetActive( false );
      Sound.playSE( "Sounds/SE_ButtonClick" );
      CharacterSelect._characterSelect.checkBonusChara();
    }
  }

  void OnDestroy() {
    if( _stageSelectPanel != null ) {
      _stageSelectPanel = null;
    }
  }
}
/// <summary>
/// Shows one stage's tag. Start reads the saved state and stage data to set the lock, number, new
/// and comment visuals, so areaIndex and stageIndex must be set before Start. The tag pops in or
/// out with iTween as the main camera nears or leaves tagPosTarget, and starts the stage on tap.
/// </summary>
public class StageTag : MonoBehaviour {

  public UILabel numTxt;	//ステージ数ラベル
  public UISprite tagBase;	//ステージボックス背景
  public GameObject lockIcon;	//鍵アイコン
  public GameObject newIcon;	//NEWアイコン
  public GameObject commentIcon;	//一言アイコン
  public UILabel commentTxt;	//一言ラベル

  public Transform tagPosTarget;	//スクリーン座標を算出するための標的

  private const float ACTIVE_DISTANCE = 6f;	//アクティブになる距離

  private bool isActive = false;

  private string dataKey;

  /// <summary>
  /// These three properties can be set from other classes but read only inside this one.
  /// </summary>
  public int areaIndex {
    private get; set;
  }	//エリア番号
  public int stageIndex {
    private get; set;
  }	//ステージ番号

  public bool isTapActive {
    private get; set;
  }	//タップ有効フラグ

  void Start() {
    checkStageData();
    // The tag starts at zero scale, and Update scales it in once the camera comes close enough.
    transform.localScale = Vector3.zero;
  }

  void Update() {
    // At distance 6 or less the tag scales in, and beyond 6 it scales out. isActive keeps each
    // tween from being restarted every frame.
    float distance = Vector3.Distance( tagPosTarget.position, Camera.main.transform.position );
    if( isActive ) {    
      if( distance > ACTIVE_DISTANCE ) {
        scaleOut();
      }
    } else {
      if( distance <= ACTIVE_DISTANCE ) {
        scaleIn();
      }
    }
  }

  public void checkStageData() {
    // Builds two-digit area and stage indices for values 0 to 99; for example, area 2 and stage 9
    // give "stage_02-09".
    dataKey = "stage_" + (areaIndex / 10).ToString() + (areaIndex % 10).ToString() + "-" + (stageIndex / 10).ToString() + (stageIndex % 10).ToString();
    int stageState = PlayerPrefs.GetInt( dataKey, 1 ); // 0: locked, 1: opened, 2: cleared.
    // For the first stage, the default becomes 2 when nothing is saved.
    if( areaIndex == 0 && stageIndex == 0 )
      stageState = PlayerPrefs.GetInt( dataKey, 2 );
    // Modes 0 and 1 use bundled stage data, and modes 2 and 3 use CSV files. Both branches
    // overwrite stageState: 2 when the data exists and 0 when it does not. The display therefore
    // depends only on whether the data exists.
    if( MainGame_Master.modeType / 2 == 0 ) {
      commentIcon.SetActive( false );	//一言アイコンを非表示
      //ステージ一言データ
      Object instance = Resources.Load( "StageData/" + ((areaIndex + 1) / 10).ToString() + ((areaIndex + 1) % 10).ToString() + ((stageIndex + 1) / 10).ToString() + ((stageIndex + 1) % 10).ToString() );
      if( instance != null ) {		//ステージ一言データがある
        stageState = 2;	//クリア済みにしておく
        // Chooses the comment text and colour from fixed stage ranges in each area. Areas beyond 4
        // keep whatever text the label already had.
        switch( areaIndex ) {
          case 0:
            if( stageIndex < 6 ) {
              commentTxt.text = "作者A STAGE";
              commentTxt.color = Color.red;
            } else {
              commentTxt.text = "作者B STAGE";
              commentTxt.color = Color.blue;
            }
            break;
          case 1:
            if( stageIndex < 5 ) {
              commentTxt.text = "作者C STAGE";
              commentTxt.color = Color.red;
            } else {
              commentTxt.text = "作者D STAGE";
              commentTxt.color = Color.blue;
            }
            break;
          case 2:
            if( stageIndex < 5 ) {
              commentTxt.text = "作者E STAGE";
              commentTxt.color = Color.red;
            } else {
              commentTxt.text = "作者F STAGE";
              commentTxt.color = Color.blue;
            }
            break;
          case 3:
            if( stageIndex < 3 ) {
              commentTxt.text = "作者G STAGE";
              commentTxt.color = Color.red;
            } else if( stageIndex < 6 ) {
              commentTxt.text = "作者H STAGE";
              commentTxt.color = Color.blue;
            } else {
              commentTxt.text = "作者I STAGE";
              commentTxt.color = new Color( 1f, 0.5f, 0.5f, 1f );
            }
            break;
          case 4:
            if( stageIndex < 4 ) {
              commentTxt.text = "作者J STAGE";
              commentTxt.color = Color.red;
            } else if( stageIndex < 11 ) {
              commentTxt.text = "作者K STAGE";
              commentTxt.color = Color.blue;
            } else if( stageIndex < 14 ) {
              commentTxt.text = "作者L STAGE";
              commentTxt.color = new Color( 1f, 0.5f, 0.5f, 1f );
            } else {
              commentTxt.text = "BOSS";
              commentTxt.color = Color.red;
            }
            break;
        }
        commentIcon.SetActive( true );
      } else {									//ステージ一言データがない
        stageState = 0;	//表示さえしない
        commentIcon.SetActive( false );
      }
    } else {
      //自作ステージ
      string path = SystemEvent.getDirectoryPath( "CSV" ) + ((areaIndex + 1) / 10).ToString() + ((areaIndex + 1) % 10).ToString() + ((stageIndex + 1) / 10).ToString() + ((stageIndex + 1) % 10).ToString() + ".csv";
      if( SystemEvent.isFileExixts( path ) ) {
        //----------------ステージデータがある-----------------
        stageState = 2;	//クリア済みにしておく
        commentTxt.text = "自作";
        commentTxt.color = Color.red;
        commentIcon.SetActive( true );
        //---------------------#End--------------------------
      } else {
        //---------------ステージデータがない------------------
        stageState = 0;	//表示さえしない
        commentIcon.SetActive( false );
        //--------------------#End----------------------------
      }
    }

    numTxt.text = (stageIndex + 1).ToString();
    BoxCollider boxCol = GetComponent<BoxCollider>();	//当たり判定取得
    // State 0 also turns off the collider, so the tag cannot be tapped. States 1 and 2 differ only
    // in the new icon.
    switch( stageState ) {
      case 0:	//ステージアイコンを表示しない
        boxCol.enabled = false;	//当たり判定無効
        numTxt.gameObject.SetActive( false );
        tagBase.color = Color.black;
        lockIcon.SetActive( true );
        newIcon.SetActive( false );
        break;
      case 1:	//開いた場合
        boxCol.enabled = true;	//当たり判定有効
        numTxt.gameObject.SetActive( true );
        tagBase.color = Color.white;
        lockIcon.SetActive( false );
        newIcon.SetActive( true );
        break;
      case 2:	//クリアした場合
        boxCol.enabled = true;	//当たり判定有効
        numTxt.gameObject.SetActive( true );
        tagBase.color = Color.white;
        lockIcon.SetActive( false );
        newIcon.SetActive( false );
        break;
    }
  }


  public void cameraSyncPos( Transform screenUI ) {
    // Places the tag on the UI layer at the screen point of tagPosTarget, shifted 15 right and 10
    // up.
    transform.localPosition = new Vector2( 15f, 10f ) + (Vector2)SystemEvent.worldToScreenUIPoint( tagPosTarget, Camera.main, screenUI, UICamera.mainCamera );
	}

  //スケールよお出現
  public void scaleIn() {
    // Stopping the running tween first keeps scaleIn and scaleOut from fighting over the scale.
    iTween.Stop( gameObject );
    isActive = true;
    iTween.ScaleTo( gameObject, iTween.Hash( "scale", Vector3.one, "time", 0.6f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce ) );
  }

  //スケールよお消滅
  public void scaleOut() {
    iTween.Stop( gameObject );
    isActive = false;
    iTween.ScaleTo( gameObject, iTween.Hash( "scale", Vector3.zero, "time", 0.4f, "islocal", true ) );
  }

  //通常モードとハードモードの変更
  public void setStageMode( bool isHard ) {
    // Hard mode shows a red number, and the other modes show orange (1, 0.7, 0.2).
    if( isHard ) {
      numTxt.color = Color.red;
    } else {
      numTxt.color = new Color( 1f, 0.7f, 0.2f );
    }
  }

  public void setStageMode( Color color ) {
    numTxt.color = color;
  }


  public void gameStartEvent() {
    // isTapActive is cleared first, so a second tap cannot start the game again. The stage is then
    // saved as state 2 under the key built in checkStageData. The indices go to MainGame_Master,
    // and the loading panel is added under SelectUI_Master.
    if( isTapActive ) {
      GameMainUIPanel.debugResetRetryCount();
      isTapActive = false;
      SelectUI_Master._selectUI_Master.gameStartEvent();
      PlayerPrefs.SetInt( dataKey, 2 );
      MainGame_Master.setStageIndex( areaIndex, stageIndex );
      PlayerPrefs.SetInt( "LastPlayAreaIndex", areaIndex );
      NGUITools.AddChild( SelectUI_Master._selectUI_Master.gameObject, (GameObject)Resources.Load( "UI/UI_LoadingGamePanel" ) );
      Sound.playSE( "Sounds/SE_ButtonClick" );
    }
  }

}
