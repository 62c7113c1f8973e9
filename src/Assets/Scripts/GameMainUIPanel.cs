/*
 * Drives the in-game HUD from the start of play to the result screen. It covers the pause window,
 * the sound toggles, the coin counter and the speech-bubble message. It also runs the clear
 * sequence: bonus coins, staged button slide-in, and the video-ad and timed coin rewards. Coins,
 * clear marks and reward cooldowns are read from and written to PlayerPrefs, so the stored values
 * are the source of truth and the labels follow them. Other components reach it through the static
 * _gameMainUIPanel, and it reaches the player, the goal area, sound and ads through their own
 * statics.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameMainUIPanel : MonoBehaviour
{
  // スコアボーナス
  const int FIRST_TUTORIAL_CLEAR_BONUS = 100;     // 初クリアボーナス(チュートリアル)
  /// <summary>
  /// Only one clear bonus is paid per clear: the tutorial amount beats the first-clear amount,
  /// which beats CLEAR_BONUS.
  /// </summary>
  const int FIRST_CLEAR_BONUS = 50;               // 初クリアボーナス
  const int CLEAR_BONUS = 10;                     // クリアボーナス

  const int MOVIE_AD_BONUS = 25;                  // 動画ボーナス

  const int TIME_BONUS = 20;                      // 時間ボーナス

  // クリア後のボタン番号
  const int GACHA = 0;
  /// <summary>
  /// Indices into clearButtonList; slideInEndButton also walks the list in this order, so NEXT
  /// slides in last.
  /// </summary>
  const int MOVIE = 1;
  const int TIME = 2;
  const int NEXT = 3;

  /// <summary>
  /// Set in Awake and cleared in OnDestroy, so callers can only use it while this panel exists.
  /// </summary>
  public static GameMainUIPanel _gameMainUIPanel;

  public GameObject mainUIObj;          // UIコンポーネント群オブジェクト
  public GameObject pauseButtonObj;     // ポーズボタン
  public GameObject pauseWindowObj;     // ポーズウィンドウ

  public GameObject playButtonObj;      // 再開ボタン
  public GameObject retryButtonObj;     // リトライボタン
  public GameObject backHomeButtonObj;  // ホームへ戻るボタン
  public GameObject touchAreaObj;       // 画面タッチ受付用オブジェクト

  public UILabel stageNumLabel;         // ステージ番号ラベル
  public UILabel stageLabel;            // ステージ名ラベル
  private UILocalize stageLabelLocalize;// UIローカライズクラスオブジェクト
  public UILabel stageModeLabel;        // ステージモードラベル
  public TweenScale pauseButtonTween;   // ポーズボタンのTween

  private Transform messageTarget;      // ポップアップターゲット
  public Vector3 messagePos;            // ターゲットからのずらす位置
  /// <summary>
  /// While true, LateUpdate advances the bubble timer and keeps the bubble pinned to its target.
  /// </summary>
  private bool isMessage;               // メッセージの発生
  public Transform message;             // ポップアップするメッセージのオブジェクト
  public UILabel messageLabel;          // メッセージのラベル
  public UISprite messageBaseSprite;    // メッセージウィンドウの背景スプライト

  /// <summary>
  /// Advanced by Time.deltaTime, so the bubble timer stands still while Time.timeScale is 0.
  /// </summary>
  private float messageTime;            // 実際の時間
  private float messageEndTime;         // メッセージ終了時間

  public GameObject coinCounterObj;     // コインのカウント
  public UILabel coinCountTxt;          // コインカウントのラベル

  public GameObject soundBgmOnButtonObj;// BGMのサウンドボタン
  public GameObject soundBgmOffButtonObj;// BGMのサウンドボタン
  public GameObject soundSeOnButtonObj; // SEのサウンドボタン
  public GameObject soundSeOffButtonObj;// SEのサウンドボタン

  // クリア
  public GameObject stageClearObj;        // ゲームクリアオブジェクト
  public Collider[] clearTapColliderList; // タップ出来るようにするコライダー群
  public GameObject stageClearTitleObj;   // ステージクリアタイトルオブジェクト
  public GameObject clearTitle_Normal;    // クリアタイトル通常
  public GameObject clearTitle_Tab;       // クリアタイトルタブレット
  public UILabel stageClearNumberTxt;     // ゲームクリア時のどのステージか
  public UILabel stageClearNumberTxt_Tab; // ゲームクリア時のどのステージか
  public UILabel stageClearTxt;           // ゲームクリアターたイトル
  public UILabel stageClearTxt_Tab;       // ゲームクリアターたイトル
  public UILabel nextGachaCountTxt;       // ガチャまでの残りコイン枚数ラベル
  public UILabel nextPresentCoinTimeTxt;  // タイムプレゼントまでの残り時間
  private UILocalize stageClearTexLocalize;
  private UILocalize stageClearTexLocalize_Tab;

  public GameObject[] clearButtonList;    // クリア後のボタン群 0:start 1:video 2:time 3:next
  public GameObject clearNextOnButton;    // ネクストボタンOFF
  public GameObject clearNextOffButton;   // ネクストボタンOFF

  public GameObject gacha_OpenObj;        // ガチャ可能時オブジェクト
  public GameObject gacha_CloseObj;       // ガチャ不可能時オブジェクト
  public GameObject timePresent_OpenObj;  // タイムプレゼント可能時オブジェクト
  public GameObject timePresent_CloseObj; // タイムプレゼント不可能時オブジェクト

  // デバッグモード用
  public GameObject debugButtonSetObj;
  public UILabel debugSeconds;
  /// <summary>
  /// Being static, the count keeps its value across scene loads until debugResetRetryCount clears
  /// it.
  /// </summary>
  public static int debugRetryCount = 0;
  public UILabel debugRetryCountTxt;

  // ボーナス
  public GameObject bonusMessageObj;      // ボーナスメッセージオブジェクト
  public UILabel bonusMessageTxt;         // ボーナスメッセージテキスト
  public UILabel bonusCoinCountTxt;       // ボーナスコインカウントテキスト

  // クリア状態
  private bool isFirstClera;
  /// <summary>
  /// Only ever set to true, in gameClearEvent; slideInEndButton and clearEventEnd read it to switch
  /// to the reduced tutorial result screen.
  /// </summary>
  private bool isTutorialFirstClear;

  // チュートリアルポップアップ
  public GameObject tutorialPauseWindow;  // チュートリアルポップアップウインドウ
  public UISprite tutorialBlackHarf;       // ポーズ画面背景の黒幕スプライト
  public Transform tutorialHighLightMask;  // スポットライトオブジェクト
  public TweenAlpha tutorialBlackHarfTweenAlpha;
  public TweenScale tutorialHighLightMaskTweenScale;

  /// <summary>
  /// 現在のコイン枚数
  /// </summary>
  /// <value>The get coin count.</value>
  public int getCoinCount
  {
    get; private set;
  }

  /// <summary>
  /// アプリが中断された時、ポーズ可能ならポーズする
  /// </summary>
  void OnApplicationPause(bool pauseStatus)
  {
    // Only pauses when the pause button is visible, i.e. during play outside the tutorial, so the
    // pause window is not opened over the result or tutorial screens.
    if (pauseStatus && pauseButtonObj.activeSelf)
    {
      pauseButtonEvent();
    }
  }

	// Use this for initialization
  void Awake()
  {
    _gameMainUIPanel = this;
  }

	// Use this for initialization
	void Start ()
  {
    init();
	}

  /// <summary>
  /// 初期化
  /// </summary>
  void init()
  {
    // Resets every HUD part to its pre-play state and reads the saved BGM, SE and coin values. It
    // then fills in the stage labels for the tablet or phone layout and refreshes the time-present
    // countdown.
    debugRetryCountTxt.text = "リトライ回数 : " + debugRetryCount.ToString();

    mainUIObj.SetActive(false);
    pauseButtonObj.SetActive(false);
    pauseWindowObj.SetActive(false);

    // A missing key defaults to 1, so sound starts on for a new install.
    if (PlayerPrefs.GetInt("BGM", 1) == 1)
    {
      soundBgmOnButtonObj.SetActive(true);
      soundBgmOffButtonObj.SetActive(false);
    }
    else
    {
      soundBgmOnButtonObj.SetActive(false);
      soundBgmOffButtonObj.SetActive(true);
    }

    if (PlayerPrefs.GetInt("SE", 1) == 1)
    {
      soundSeOnButtonObj.SetActive(true);
      soundSeOffButtonObj.SetActive(false);
    }
    else
    {
      soundSeOnButtonObj.SetActive(false);
      soundSeOffButtonObj.SetActive(true);
    }

    // The label must hold a plain integer, because coinCountUp later parses it as the starting
    // value of the roll.
    coinCountTxt.text = PlayerPrefs.GetInt("coin", 0).ToString();

    // コインイベント初期化
    coinCounterObj.SetActive(false);
    this.getCoinCount = 0;

    stageLabelLocalize = this.stageLabel.GetComponent<UILocalize>();

    // クリア画面初期化
    {
      // Height/width above about 0.676 picks the tablet layout: 1024x768 gives 0.75 (tablet),
      // 800x480 gives 0.6 (phone).
      bool isTab = (Screen.height * 1.0f / Screen.width) > 0.67567f;        // 基礎解像度800 x 480 (カットオフ値 3 / 2 * 4 / 3 to 16 / 9 * 4 / 3 = 2 / 3 * 4 / 3 = The critical The cut-off value =0.67567 )

      clearTitle_Normal.SetActive(!isTab);
      clearTitle_Tab.SetActive(isTab);

      // Stage index 15 is treated as the boss stage and hides the number labels. Other stages show
      // "area+1-stage+1", e.g. area 1, stage 4 gives "2-5". The localization key is also stored on
      // each UILocalize component.
      if (isTab)
      {
        // タブレット


        // ステージ情報
        if ( MainGame_Master.getStageIndex() == 15)
        {
          // ボスステージ
          this.stageNumLabel.gameObject.SetActive(false);
          stageLabel.text = Localization.Get(stageLabelLocalize.key = "MainGameBossStage");
          this.stageClearNumberTxt_Tab.gameObject.SetActive(false); ;
          this.stageClearTexLocalize_Tab = this.stageClearTxt_Tab.GetComponent<UILocalize>();
          this.stageClearTxt_Tab.text = Localization.Get(stageClearTexLocalize_Tab.key = "MainGameBossStage");
        }
        else
        {
          // 通常ステージ
          stageNumLabel.text = (MainGame_Master.getAreaIndex() + 1).ToString() + "-" + (MainGame_Master.getStageIndex() + 1).ToString();
          stageClearNumberTxt_Tab.text = stageNumLabel.text;
          stageLabel.text = Localization.Get(stageLabelLocalize.key = "MainGameStage");
          this.stageClearTexLocalize_Tab = this.stageClearTxt_Tab.GetComponent<UILocalize>();
          this.stageClearTxt_Tab.text = Localization.Get(stageClearTexLocalize_Tab.key = "MainGameStage");
        }

      }
      else
      {
        // スマフォーン

        // ステージ情報
        if ( MainGame_Master.getStageIndex() == 15)
        {
          // ボスステージ
          this.stageNumLabel.gameObject.SetActive(false);
          stageLabel.text = Localization.Get(stageLabelLocalize.key = "MainGameBossStage");
          this.stageClearNumberTxt.gameObject.SetActive(false); ;
          this.stageClearTexLocalize = this.stageClearTxt.GetComponent<UILocalize>();
          this.stageClearTxt.text = Localization.Get(stageClearTexLocalize.key = "MainGameBossClear");
        }
        else
        {
          // 通常ステージ
          stageNumLabel.text = (MainGame_Master.getAreaIndex() + 1).ToString() + "-" + (MainGame_Master.getStageIndex() + 1).ToString();
          stageClearNumberTxt.text = stageNumLabel.text;
          stageLabel.text = Localization.Get(stageLabelLocalize.key = "MainGameStage");
          this.stageClearTexLocalize = this.stageClearTxt.GetComponent<UILocalize>();
          this.stageClearTxt.text = Localization.Get(stageClearTexLocalize.key = "MainGameStageClear");
        }

      }
    }

    // Called here for its side effects: it fills the countdown label or switches the time-present
    // button to its open state.
    checkNextPresentCoinTime();

  }

  // リトライ回数デバック情報を初期化
  public static void debugResetRetryCount()
  {
    debugRetryCount = 0;
  }

	// Update is called once per frame
	void Update ()
  {
    // コイン回転
    Coin.addRotate(Time.deltaTime * 80.0f);

    // While the result screen is up and the time present is still closed, the countdown is
    // refreshed every frame. Once it comes due, checkNextPresentCoinTime opens it, which ends this
    // branch, so the bubble pops only once.
    if (stageClearObj.activeSelf)
    {
      // クリアしている
      if (timePresent_CloseObj.activeSelf)
      {
        // ボーナスコインが取得可能になったら一回だけ発生
        if (checkNextPresentCoinTime())
        {
          // Shows the ready-reward bubble above the player for one second.
          setMessage(PlayerCharacter._playerCharacter.transform, "ボーナスコインが\nもらえるピヨ！", 1f);
        }
      }
    }

	}

  // ローカルポジション設定のあるものは、Updateではなく全てのUpdateが終わった LateUpdate にて位置を補正
  void LateUpdate()
  {
    // Runs after every Update so the bubble is placed from the target's final position this frame.
    if (isMessage)
    {
      if (this.messageTime < this.messageEndTime)
      {
        // When the timer crosses the end time, outMessage starts the scale-out. For example,
        // outTime 2 closes after about two seconds of unpaused play.
        this.messageTime += Time.deltaTime;
        if (this.messageTime >= this.messageEndTime)
        {
          // 時間
          outMessage();
        }
      }

      // メッセージ吹き出し位置補正
      message.localPosition = SystemEvent.worldToScreenUIPoint(messageTarget, Camera.main, transform, UICamera.mainCamera, messagePos);
    }
  }

  /// <summary>
  /// ゲームスタートイベント
  /// </summary>
  public void gameStartEvent()
  {
    // Shows the HUD when play begins; the pause button and its tween are skipped in the tutorial.
    mainUIObj.SetActive(true);

    if (PlayerCharacter._playerCharacter.isTutorial == false)
    {
      pauseButtonObj.SetActive(true);
      pauseButtonTween.PlayForward();
    }

    coinCounterObj.SetActive(true);
  }

  /// <summary>
  /// ポーズボタンのイベント
  /// </summary>
  public void pauseButtonEvent()
  {
    // Time.timeScale 0 freezes scaled-time gameplay; hiding the touch area stops play input while
    // the window is open.
    Time.timeScale = 0.0f;
    touchAreaObj.SetActive(false);
    mainUIObj.SetActive(false);
    pauseWindowObj.SetActive(true);

    // ループ再生しているものを止める
    Sound.stopLoopSE();
    Sound.playSE("Sounds/SE_ButtonClick");
  }

  /// <summary>
  /// プレイボタンのイベント（ゲームに戻る）
  /// </summary>
  public void playButtonEvent()
  {
    // Undoes every step of pauseButtonEvent and replays the pause-button tween.
    Time.timeScale = 1.0f;
    touchAreaObj.SetActive(true);
    mainUIObj.SetActive(true);
    pauseButtonTween.PlayForward();
    pauseWindowObj.SetActive(false);

    Sound.playSE("Sounds/SE_ButtonClick");
  }

  /// <summary>
  /// リトライボタンのイベント（ステージのリトライ）
  /// </summary>
  public void retryButtonEvent()
  {
    pauseWindowObj.SetActive(false);
    coinCounterObj.SetActive(false);

    // The transition panel is added as a sibling under this panel's parent and is told to start
    // from the player's centre.
    GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, (GameObject)Resources.Load("UI/UI_TrySelectBlackPanel"));
    TrySelectBlackPanel trySelectBlackPanelObj = obj.GetComponent<TrySelectBlackPanel>();
    trySelectBlackPanelObj.gameRetryInit(PlayerCharacter._playerCharacter.center);

    Sound.playSE("Sounds/SE_ButtonClick");
  }

  /// <summary>
  /// ホームへ戻るボタン
  /// </summary>
  public void backHomeButtonEvent()
  {
    pauseWindowObj.SetActive(false);
    stageClearObj.SetActive(false);
    coinCounterObj.SetActive(false);

    GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, (GameObject)Resources.Load("UI/UI_TrySelectBlackPanel"));
    TrySelectBlackPanel trySelectBlackPanelObj = obj.GetComponent<TrySelectBlackPanel>();
    trySelectBlackPanelObj.backStageSelectInit(PlayerCharacter._playerCharacter.center);
  }

  /// <summary>
  /// ホームへ戻るボタン Gachaへ直接ジャンプ
  /// </summary>
  public void backHomeGachaButtonEvent()
  {
    pauseWindowObj.SetActive(false);
    stageClearObj.SetActive(false);
    coinCounterObj.SetActive(false);

    GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, (GameObject)Resources.Load("UI/UI_TrySelectBlackPanel"));
    TrySelectBlackPanel trySelectBlackPanelObj = obj.GetComponent<TrySelectBlackPanel>();
    trySelectBlackPanelObj.backStageSelectInit(PlayerCharacter._playerCharacter.center);

    // The flag is set after the transition panel is created; the stage select reads it to open the
    // gacha directly.
    SelectUI_Master.isDirectGacha = true;
  }

  /// <summary>
  /// サウンドボタンのイベント
  /// </summary>
  public void switchBgmButtonEvent()
  {
    // Sound.switchBGM returns the new state, and the on and off buttons are swapped to match it.
    bool isBGMActive = Sound.switchBGM();

    if (isBGMActive)
    {
      soundBgmOnButtonObj.SetActive(true);
      soundBgmOffButtonObj.SetActive(false);
    }
    else
    {
      soundBgmOnButtonObj.SetActive(false);
      soundBgmOffButtonObj.SetActive(true);
    }

    Sound.playSE("Sounds/SE_ButtonClick");
  }

  /// <summary>
  /// SE切り替えイベント
  /// </summary>
  public void switchSeButtonEvent()
  {
    bool isSEActive = Sound.switchSE();

    if (isSEActive)
    {
      soundSeOnButtonObj.SetActive(true);
      soundSeOffButtonObj.SetActive(false);
    }
    else
    {
      soundSeOnButtonObj.SetActive(false);
      soundSeOffButtonObj.SetActive(true);
    }

    Sound.playSE("Sounds/SE_ButtonClick");
  }

  /// <summary>
  /// デバッグ用次のステージへ
  /// </summary>
  public void debugNextStageButtonEvent()
  {
    int areaNum = MainGame_Master.getAreaIndex();
    int stageNum = MainGame_Master.getStageIndex() + 1;

    // Builds the stage file name from two-digit area and stage numbers, 1-based. For example, area
    // index 0 and next stage index 5 give "01" + "06" = "0106".
    string stageDataFileFullPass = (((areaNum + 1) / 10).ToString() + ((areaNum + 1) % 10).ToString()) + (((stageNum + 1) / 10).ToString() + ((stageNum + 1) % 10).ToString());
    if (Resources.Load("StageData/" + stageDataFileFullPass) == null)
    {
      // No such stage in this area, so the first stage of the next area is tried, e.g. "0201".
      areaNum++;
      stageNum = 0;
      stageDataFileFullPass = (((areaNum + 1) / 10).ToString() + ((areaNum + 1) % 10).ToString()) + (((stageNum + 1) / 10).ToString() + ((stageNum + 1) % 10).ToString());

      // 最終面までいった場合始めに戻る
      if (Resources.Load("StageData/" + stageDataFileFullPass) == null)
      {
        // Past the last area, the jump wraps to area 0, stage 0.
        areaNum = 0;
      }
    }

    MainGame_Master.setStageIndex(areaNum, stageNum);
    Sound.playSE("Sounds/SE_ButtonClick");
    debugResetRetryCount();
    // Reloads scene 1 so the new stage index takes effect.
    Application.LoadLevel(1);
  }

  /// <summary>
  /// メッセージを設定した対象に合わせて、ポップアップ表示
  /// </summary>
  /// <param name="messageTarget">Message target.</param>
  /// <param name="coment">Coment.</param>
  /// <param name="outTime">Out time.(second)</param>
  public void setMessage(Transform messageTarget, string coment, float outTime)
  {
    messageLabel.text = coment;                                                 // メッセージを登録
    // Sizes the bubble to the printed text plus padding. For example, printed text of 120x40 at
    // font size 20 gives a 160x60 background.
    messageBaseSprite.width = (int)messageLabel.printedSize.x + 40;             // メッセージ専用 吹き出し横幅 をメッセージ文に合わせる
    messageBaseSprite.height = (int)messageLabel.printedSize.y + messageLabel.fontSize;    // メッセージ専用 吹き出し縦幅 をメッセージ文に合わせる
    this.messageTarget = messageTarget;                                         // ターゲットを設定
    // Placed now as well as in LateUpdate so the bubble does not appear for a frame at its old
    // position.
    message.localPosition = SystemEvent.worldToScreenUIPoint(messageTarget, Camera.main, transform, UICamera.mainCamera, messagePos);   // ポップアップ位置設定
    message.localScale = Vector3.one;
    message.gameObject.SetActive(true);                                         // ポップアップオブジェクトを表示にする

    // アニメーションイン
    iTween.ScaleFrom(message.gameObject, iTween.Hash(
    "scale", Vector3.zero,
    "time", 0.7f,
    "easetype", iTween.EaseType.easeOutElastic,
    "ignoretimescale", true
    ));

    // outTime is a duration in seconds: the timer restarts at 0 and counts toward it.
    this.messageEndTime = outTime;                                              // メッセージ終了時間を設定
    this.messageTime = 0.0f;                                                    // 時間を初期化
    this.isMessage = true;                                                      // ポップアップしている状態にする

    // Character index 1 gets its own bubble sound; every other index uses the default.
    if (PlayerCharacter._playerCharacter.characterIndex != 1)
    {
      Sound.playSE("Sounds/SE_Chick");                                               // 吹き出し表示音
    }
    else
    {
      Sound.playSE("Sounds/SE_Chicken");                                               // 吹き出し表示音
    }
  }

  /// <summary>
  /// ポップアップを表示終了
  /// </summary>
  public void outMessage()
  {
    // Clearing the flag here stops LateUpdate's timer and follow immediately, while the 0.3 s
    // scale-out still plays.
    isMessage = false;
    this.messageEndTime = 0.0f;

    // アニメーションアウト
    iTween.ScaleTo(message.gameObject, iTween.Hash(
    "scale", Vector3.zero,
    "time", 0.3f,
    "easetype", iTween.EaseType.easeInBack,
    "oncompletetarget", this.gameObject,
    "oncomplete", "outMessageComplete",
    "ignoretimescale", true
    ));
  }

  /// <summary>
  /// メッセージイベント完了
  /// </summary>
  public void outMessageComplete()
  {
    // Final hide, called by iTween when the scale-out ends.
    message.gameObject.SetActive(false);
    isMessage = false;
  }

  /// <summary>
  /// コイン獲得イベント
  /// </summary>
  public void getCoinEvent()
  {
    // The stored total goes up first, so the immediate label refresh in coinCountUp shows the new
    // value.
    PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + 1);
    coinCountUp(false);

    Sound.playSE("Sounds/SE_Coin");
  }

  /// <summary>
  /// コイン枚数カウントアップ
  /// </summary>
  private void coinCountUp(bool isRoll)
  {
    // With isRoll, the label counts from its displayed number up to the stored total over 0.8 s
    // and pops in scale. Without it, the label jumps straight to the total. Both paths end in
    // coinCountRollEnd, which settles the scale.
    if (isRoll)
    {
      iTween.ValueTo(this.gameObject, iTween.Hash(
      "from", int.Parse(coinCountTxt.text),
      "to", PlayerPrefs.GetInt("coin", 0),
      "time", 0.8f,
      "onupdatetarget", this.gameObject,
      "onupdate", "coinCountRoll",
      "oncompletetarget", this.gameObject,
      "oncomplete", "coinCountRollEnd"
      ));

      // Stops any running scale tween on the label before starting a new pop, so pops from quick
      // repeated coin gains do not stack.
      iTween.Stop(coinCountTxt.gameObject, "scale");
      iTween.ScaleTo(coinCountTxt.gameObject, iTween.Hash(
      "scale", new Vector3(0.8f, 1.0f, 1) * 1.4f,
      "time", 0.3f,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutElastic
      ));
    }
    else
    {
      // Without a roll, the stored total is shown at once and the end callback follows the 0.2 s
      // pop.
      coinCountTxt.text = PlayerPrefs.GetInt("coin", 0).ToString();
      iTween.ScaleTo(coinCountTxt.gameObject, iTween.Hash(
      "scale", new Vector3(0.8f, 1.0f, 1) * 1.4f,
      "time", 0.2f,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutElastic,
      "oncompletetarget", this.gameObject,
      "oncomplete", "coinCountRollEnd"
      ));
    }

  }

  /// <summary>
  /// コイン枚数回転
  /// </summary>
  /// <param name="value">Value.</param>
  private void coinCountRoll(float value)
  {
    // iTween passes float steps; truncating keeps the label an integer for the next int.Parse.
    coinCountTxt.text = ((int)value).ToString();
  }

  /// <summary>
  /// コインカウント終了イベント
  /// </summary>
  private void coinCountRollEnd()
  {
    // Returns the label to its resting scale (0.8, 1, 1) from the 1.4x pop.
    iTween.Stop(coinCountTxt.gameObject, "scale");
    iTween.ScaleTo(coinCountTxt.gameObject, iTween.Hash(
    "scale", new Vector3(0.8f, 1.0f, 1),
    "time", 0.6f,
    "islocal", true,
    "easetype", iTween.EaseType.easeOutElastic
    ));
  }

  /// <summary>
  /// ゲームクリア
  /// </summary>
  public void gameClearEvent(bool isTutorial)
  {
    // クリアしたステージを登録
    int area = MainGame_Master.getAreaIndex();
    int stage = MainGame_Master.getStageIndex();
    // Save key for this stage's clear mark, 0-based with two digits, e.g. area 1, stage 4 gives
    // "stage_01-04".
    string cripStr = "stage_" + (area / 10).ToString()
      + (area % 10).ToString() + "-" + (stage / 10).ToString() + (stage % 10).ToString();  // 0から～ステージ番号（読み手と同じ）

    // Odd mode numbers count as hard and get their own key, so normal and hard clears are tracked
    // separately.
    if (MainGame_Master.modeType % 2 == 1)
    {
      // ハード
      cripStr += "_hard";
    }

    int cliarNum = 3;
    int cliarPrefsVal = PlayerPrefs.GetInt(cripStr, 0);

    // 初クリアかどうか
    this.isFirstClera = (cliarPrefsVal < cliarNum);

    // A first clear writes the mark 3 and sends the analytics event once. Later clears find 3 and
    // take the normal bonus.
    if (this.isFirstClera)
    {
      PlayerPrefs.SetInt(cripStr, cliarNum);

      // Analytics tag uses 1-based numbers, e.g. area 1, stage 4 gives "STAGE0205".
      string stageTag = "STAGE" + ((area + 1) / 10).ToString() + ((area + 1) % 10).ToString() + ((stage + 1) / 10).ToString() + ((stage + 1) % 10).ToString();
      Analytics.CustomEvent(stageTag, new Dictionary<string, object>
      {
        { "CLEAR", 1 },
      });
    }

    // チュートリアルかどうかを確認
    if (area == 0 && stage == 0 && (PlayerPrefs.GetInt("StageTutorial", 0) == 0))
    {
      // Recorded so the tutorial bonus is paid only the first time stage 0-0 is cleared.
      this.isTutorialFirstClear = true;
      PlayerPrefs.SetInt("StageTutorial", 1);
    }

    // コインを確認して付与演出
    if (this.isTutorialFirstClear)
    {
      // Coins are saved now, but the counter label is only rolled up later in slideInEndButton,
      // while the bonus text shows the amount.
      PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + FIRST_TUTORIAL_CLEAR_BONUS);
      this.bonusCoinCountTxt.text = FIRST_TUTORIAL_CLEAR_BONUS.ToString();
    }
    else if (this.isFirstClera)
    {
      PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + FIRST_CLEAR_BONUS);
      this.bonusCoinCountTxt.text = FIRST_CLEAR_BONUS.ToString();
    }
    else
    {
      PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + CLEAR_BONUS);
      this.bonusCoinCountTxt.text = CLEAR_BONUS.ToString();
    }

    // クリア時点でのガチャ解放チェック
    checkGachaPlay();

    // コインゴール演出
    GoalArea._goalArea.setGoalBonusEffectTarget(new Vector3(0, 0, 0), coinCountMessageIn, clearLastEvent);

    // ポーズボタンを閉じる
    pauseButtonObj.SetActive(false);

    // The tutorial holds the result screen back 3 seconds; other clears show it at once.
    StartCoroutine ("startClearEvent", (isTutorial ? 3f : 0f));
  }

  IEnumerator startClearEvent(float delay)
  {
    yield return new WaitForSeconds(delay);

    // The title slides in from 35 units to the left and then calls bonusBoxInEvent.
    stageClearObj.SetActive(true);

    iTween.MoveFrom(stageClearTitleObj, iTween.Hash(
    "x", this.stageClearTitleObj.transform.position.x - 35.0f,
    "time", 0.6f,
    "islocal", true,
    "easetype", iTween.EaseType.easeOutBack,
    "oncompletetarget", this.gameObject,
    "oncomplete", "bonusBoxInEvent"
    ));
  }

  /// <summary>
  /// コインのボーナスメッセージイン
  /// </summary>
  public void coinCountMessageIn()
  {
    // Passed to the goal bonus effect with clearLastEvent, which it calls back.
    bonusMessageObj.SetActive(true);
  }

  /// <summary>
  /// コインのボーナスメッセージアウト
  /// </summary>
  public void coinCountMessageOut()
  {
    bonusMessageObj.SetActive(false);
  }

  /// <summary>
  /// クリアイベント終了
  /// </summary>
  public void clearLastEvent()
  {
    // Started by the goal effect's completion callback, which hands control to the button
    // slide-in.
    StartCoroutine ("slideInEndButton");
  }

  /// <summary>
  /// クリアボタンを順番にスライドイン
  /// </summary>
  /// <returns>The in end button.</returns>
  IEnumerator slideInEndButton()
  {
    // One shared move setting is reused for every button: each slides in from local x 250.
    Hashtable hashMove = new Hashtable();

    hashMove.Add("x", 250);
    hashMove.Add("time", 0.3f);
    hashMove.Add("islocal", true);
    hashMove.Add("easetype", iTween.EaseType.easeOutBack);

    // コインカウントアップ
    coinCountUp(true);

    // Gives the counter roll time to start before the bonus message is removed.
    yield return new WaitForSeconds(0.5f);

    // メッセージ終了
    bonusMessageObj.SetActive(false);

    // The tutorial's first clear shows only the gacha button and a disabled next button; the next
    // slide-in's completion runs clearEventEnd.
    if (this.isTutorialFirstClear)
    {
      // 次へすすめないように非表示
      clearNextOnButton.SetActive(false);
      clearNextOffButton.SetActive(true);

      // ガチャへすすむのみ
      iTween.MoveFrom(clearButtonList[GACHA], hashMove);
      // MoveFrom is set up before activation, so each button appears already at its start offset.
      clearButtonList[GACHA].SetActive(true);

      // 終了
      hashMove.Add("oncompletetarget", this.gameObject);
      hashMove.Add("oncomplete", "clearEventEnd");
      // The completion keys are added once per run, since Hashtable.Add throws on a key that is
      // already present.
      iTween.MoveFrom(clearButtonList[NEXT], hashMove);
      clearButtonList[NEXT].SetActive(true);
    }
    else
    {
      // Buttons enter one by one, 0.1 s apart. NEXT waits an extra 0.9 s, drops the eased motion
      // and carries the clearEventEnd callback.
      for (int i = 0; i < this.clearButtonList.Length; i++)
      {
        if (i == NEXT)
        {
          // ネクストは最後に確認と一緒に登場させる
          yield return new WaitForSeconds(0.9f);

          // 終了
          hashMove.Add("oncompletetarget", this.gameObject);
          hashMove.Add("oncomplete", "clearEventEnd");
          // Removing easetype leaves iTween's default easing for the final button.
          hashMove.Remove("easetype");
          iTween.MoveFrom(clearButtonList[i], hashMove);
          clearButtonList[i].SetActive(true);
        }
        else if (i == MOVIE && !checkMovieAd())
        {
          // 動画広告の場合、リミットがかかっているなら表示スキップ
          continue;
        }
        else
        {
          iTween.MoveFrom(clearButtonList[i], hashMove);
          clearButtonList[i].SetActive(true);

          // The video button is skipped through continue, so no gap is left where it would appear.
          yield return new WaitForSeconds(0.1f);
        }
      }
    }
  }

  /// <summary>
  /// クリアボタンのスライドイン完了
  /// </summary>
  /// <param name="obj">Object.</param>
  public void clearButtonInEnd(GameObject obj)
  {
    // バウンド
    iTween.ScaleTo(obj, iTween.Hash(
    "scale", Vector3.one,
    "time", 0.8f,
    "islocal", true,
    "easetype", iTween.EaseType.easeOutElastic
    ));

    // サウンド
    Sound.playSE("Sounds/SE_ItemGet");
  }

  /// <summary>
  /// クリアイベントが完了
  /// </summary>
  private void clearEventEnd()
  {
    // Taps are enabled only now, after the last button has arrived. The tutorial enables just the
    // first collider and shows a 20-second hint bubble.
    if (this.isTutorialFirstClear)
    {
      // ちゃいが落ち着いたらポッドアップで次に次に進むように仕向ける
      setMessage(PlayerCharacter._playerCharacter.center, Localization.Get("TutorialCoinBonus"), 20f);

      clearTapColliderList[0].enabled = true;
    }
    else
    {
      foreach (Collider col in clearTapColliderList)
      {
        col.enabled = true;
      }
    }
  }

  /// <summary>
  /// ゲームクリア後のガチャチケット制剤関数
  /// </summary>
  private void checkGachaPlay()
  {
    // ガチャイベントのスイッチをチェック
    int coinNum = PlayerPrefs.GetInt("coin", 0);

    // Shows either the open gacha state or the number of coins still needed, e.g. a cost of 100
    // with 70 coins shows "30".
    if (coinNum >= Gacha.GACHA_COST)
    {
      // 現在のコインでガチャ可能
      gacha_OpenObj.SetActive(true);
      gacha_CloseObj.SetActive(false);
    }
    else
    {
      // 現在のコインでガチャ不可能
      nextGachaCountTxt.text = (Gacha.GACHA_COST - coinNum).ToString();

      gacha_OpenObj.SetActive(false);
      gacha_CloseObj.SetActive(true);
    }
  }

  /// <summary>
  /// 動画ボタンが押せるか確認
  /// </summary>
  private bool checkMovieAd()
  {
    // Also registers the reward callback with the ad controller. The button is offered only when a
    // video is available and the cooldown has passed.
    AdController._AdController.setVideoAdPresentEvent(movieAdPlesentEvent);
    // 広告完了時に登録する

    // 広告が再生可能かと、後はリミット
    return AdController._AdController.isVideoAvailable() && checkMoviePresentCointTime();
  }

  /// <summary>
  /// 動画広告を見て報酬ゲットボタンのイベント
  /// </summary>
  public void movieAdButtonEvent()
  {
    AdController._AdController.playVideoAd_AdcolonyClear();
  }

  /// <summary>
  /// 動画広告を見て報酬ゲットボタンのテストイベント
  /// </summary>
  public void movieAdButtonEventTest()
  {
  }

  /// <summary>
  /// 動画広告プレゼント画面へ行けるかどうかを判定
  /// </summary>
  private bool checkMoviePresentCointTime()
  {
    // A missing key defaults to the current time, so the gap comes out at or just below zero and
    // the check passes.
    TimeSpan timeVal = DateTime.Parse(PlayerPrefs.GetString("nextMovieCoinTime", DateTime.Now.ToString())) - DateTime.Now;

    if (timeVal.TotalSeconds < 0.0)
    {
      // 時間になったら
      return true;
    }

    return false;
  }

  /// <summary>
  /// 動画広告が見終わってプレゼントがもらえる段階になったときに実行
  /// </summary>
  private void movieAdPlesentEvent()
  {
    // Pays 25 coins, rolls the counter, refreshes the gacha state, shows a two-second bubble and
    // starts a 5-minute cooldown.
    PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + MOVIE_AD_BONUS);
    Analytics.CustomEvent("PLAY_VIDEO_AD", new Dictionary<string, object>
    {
      { "PLAY", 1 },
    });

    // コインカウントあっぷ
    coinCountUp(true);

    // ガチャチェック
    checkGachaPlay();

    // コインゲット見たいなメッセージ発生
    setMessage(PlayerCharacter._playerCharacter.transform, Localization.Get("MainGameVideoCoin") + "\n" + MOVIE_AD_BONUS.ToString() + Localization.Get("MainGamePresentCoinMessage"), 2f);

    // The cooldown end is saved as a date string and parsed back in checkMoviePresentCointTime.
    DateTime retryTime = System.DateTime.Now + new System.TimeSpan(0, 5, 0);
    PlayerPrefs.SetString("nextMovieCoinTime", retryTime.ToString());

    // 動画ボタンはもう出ない
    clearButtonList[MOVIE].SetActive(false);

  }

  /// <summary>
  /// ボーナス時間になってるかどうかを確認
  /// </summary>
  private bool checkNextPresentCoinTime()
  {
    // Past the saved time, the present button is switched to its open state and true is returned.
    // Otherwise the remaining time is shown.
    TimeSpan timeVal = DateTime.Parse(PlayerPrefs.GetString("nextPresentCoinTime", DateTime.Now.ToString())) - DateTime.Now;

    if (timeVal.TotalSeconds < 0.0)
    {
      // 時間になったら
      timePresent_CloseObj.SetActive(false);
      timePresent_OpenObj.SetActive(true);
      return true;
    }
    else
    {
      // Takes characters 1 to 7 of the TimeSpan text, e.g. "00:59:30.1234567" gives "0:59:30".
      nextPresentCoinTimeTxt.text = timeVal.ToString().Substring(1, 7);
    }

    return false;
  }

  /// <summary>
  /// 時間が経過してコインがプレゼントされるボタンイベント
  /// </summary>
  public void timePlesentButtonEvent()
  {
    // Pays 20 coins and restarts the one-hour wait, then puts the button back into its closed
    // countdown state.
    PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin", 0) + TIME_BONUS);
    Analytics.CustomEvent("GET_TIME_BONUS", new Dictionary<string, object>
    {
      { "GET", 1 },
    });

    // コインカウントあっぷ
    coinCountUp(true);

    // ガチャチェック
    checkGachaPlay();

    // コインゲット見たいなメッセージ発生
    setMessage(PlayerCharacter._playerCharacter.transform, Localization.Get("MainGameBonusCoin") + "\n" + TIME_BONUS.ToString() + Localization.Get("MainGamePresentCoinMessage"), 2f);

    // Saving the next time lets the countdown continue across sessions.
    DateTime retryTime = System.DateTime.Now + new System.TimeSpan(1, 0, 0);
    PlayerPrefs.SetString("nextPresentCoinTime", retryTime.ToString());

    timePresent_OpenObj.SetActive(false);
    timePresent_CloseObj.SetActive(true);
  }

  /// <summary>
  /// ガチャに進む。だけど、ガチャ解放がされていないときのメッセージ
  /// </summary>
  public void backHoeGachaButtonEvent_NotCoin()
  {
    // 吹き出し表示のイベント
    setMessage(PlayerCharacter._playerCharacter.transform, Localization.Get("MaingameGachaShortMessage"), 2f);   // コインが足りなきゃ解放されないメッセージ
  }

  /// <summary>
  /// タイムプレゼントまだ時間になってない
  /// </summary>
  public void timePlesentButtonEvent_NotCountDown()
  {
    // テキストを出さしておく
    setMessage(PlayerCharacter._playerCharacter.transform, Localization.Get("MainGameBonusWaitMessage"), 2f);   // カウントダウンメッセージ
  }

  /// <summary>
  /// ゲームオーバー
  /// </summary>
  public void gameOverEvent()
  {
    mainUIObj.SetActive(false);
    coinCounterObj.SetActive(false);

    StartCoroutine ("gameEnd");
  }

  /// <summary>
  /// ゲーム終了演出
  /// </summary>
  /// <returns>The end.</returns>
  IEnumerator gameEnd()
  {
    yield return new WaitForSeconds(0.5f);

    // ループ再生しているものを止める
    Sound.stopLoopSE();

    GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, (GameObject)Resources.Load("UI/UI_TrySelectBlackPanel"));
    TrySelectBlackPanel trySelectBlackPanelObj = obj.GetComponent<TrySelectBlackPanel>();
    trySelectBlackPanelObj.gameOverInit(PlayerCharacter._playerCharacter.center);
  }

  /// <summary>
  /// チュートリアルポーズ
  /// </summary>
  public void tutorialPause()
  {
    // Freezes play without any overlay.
    Time.timeScale = 0.0f;
  }

  /// <summary>
  /// チュートリアルポーズ  ハイライト対象を強調するターゲット対象にハイライトつける
  /// </summary>
  /// <param name="highLightTarget">ハイライトターゲット</param>
  /// <param name="targetPading">ハイライトターゲットからの位置調整</param>
  /// <param name="highLightSize">ハイライトスポット大きさ</param>
  public void tutorialPause(Transform highLightTarget, Vector3 targetPading, float highLightSize)
  {
    // Starts the overlay transparent and the spotlight at zero size, so the tweens grow them from
    // nothing.
    this.tutorialBlackHarf.alpha = 0f;
    this.tutorialHighLightMask.localScale = Vector3.zero;

    // Converts the target's world position into this panel's UI space; z -2 keeps the spotlight in
    // front.
    Vector3 pos = SystemEvent.worldToScreenUIPoint(highLightTarget, Camera.main, transform, UICamera.mainCamera, targetPading);
    this.tutorialHighLightMask.localPosition = new Vector3 (pos.x, pos.y, -2f);
    this.tutorialHighLightMaskTweenScale.to = Vector3.one * highLightSize;

    tutorialPauseWindow.SetActive(true);
    tutorialBlackHarfTweenAlpha.PlayForward();

    // Pausing last lets the overlay's setup happen first; the spotlight itself waits for
    // tutorialHighLightOpen.
    Time.timeScale = 0.0f;
  }

  /// <summary>
  /// チュートリアルポーズ　コイン表示部分を指す
  /// </summary>
  public void tutorialCoinPause()
  {
    this.tutorialBlackHarf.alpha = 0f;
    this.tutorialHighLightMask.localScale = Vector3.zero;
    // Places the spotlight on the coin counter's world position, with no offset.
    this.tutorialHighLightMask.position = this.coinCountTxt.transform.position + new Vector3(0f, 0f, 0f);
    this.tutorialHighLightMaskTweenScale.to = Vector3.one * 0.92f;

    tutorialPauseWindow.SetActive(true);
    tutorialBlackHarfTweenAlpha.PlayForward();

    Time.timeScale = 0.0f;
  }

  /// <summary>
  /// 瞬間的にハイライトを表示
  /// </summary>
  public void tutorialHighLightOpen()
  {
    // Grows the spotlight to the size prepared by the tutorial pause methods.
    tutorialHighLightMaskTweenScale.PlayForward ();
    Sound.playSE("Sounds/SE_Hole");
  }

  /// <summary>
  /// チュートリアルポーズ中でリスタートを行う
  /// </summary>
  public void tutorialRestart()
  {
    tutorialPauseWindow.SetActive(false);
    Sound.playSE("Sounds/SE_ButtonClick");
    // Closes any hint bubble before play resumes.
    outMessage();

    Time.timeScale = 1.0f;
  }

  void OnDestroy()
  {
    // Clears the static so it no longer refers to a destroyed panel.
    _gameMainUIPanel = null;
  }
}
