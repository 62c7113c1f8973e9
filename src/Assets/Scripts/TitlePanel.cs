/*
 * Runs the title screen. It picks and saves the UI language, opens and closes the language and
 * credit windows, and starts the game through the callback given to init. Once isGameStart is set,
 * the start, language and credit buttons do nothing, and the logo slides away before titleEnd
 * deactivates the panel. The debug methods rewrite PlayerPrefs and then reload scene 0 so every
 * panel reads the new values.
 */
using UnityEngine;

public class TitlePanel : MonoBehaviour {
  public static TitlePanel _titlePanel;

  private const string amitaroURL = "http://voice-archive.example/";

  private bool isGameStart = false;

  public GameObject titleLogoObj;

  public GameObject gameStartButtonObj;

  public GameObject languageButtonObj;
  public GameObject languageWindowObj;
  public GameObject japaneseOpneBase;
  public GameObject japaneseCloseBase;
  public GameObject englishOpenBase;
  public GameObject englishCloseBase;

  public GameObject creditButtonObj;
  public GameObject creditWindowObj;

  public GameObject debugDataResetButtonObj;

  private System.Action goStageSelectEvent;

  /// <summary>
  /// Erases all saved progress and settings, including Localize and the tutorial flags.
  /// </summary>
  public void debugDataReset() {
    PlayerPrefs.DeleteAll();
    Application.LoadLevel( 0 );
  }
  public void debugStageAllOpen() {
    PlayerPrefs.SetInt( "LastPlayAreaIndex", 0 );
    PlayerPrefs.SetInt( "StageTutorial", 1 );
    // Sets every stage key for areas 0 to 3 and stages 0 to 15 to 4, except area 3 stage 15; for
    // example, i 1 and j 15 write "stage_01-15". It also marks the stage tutorial as seen and area
    // 0 as the last played.
    for( int i=0; i<4; ++i ) {
      for( int j=0; j<16; ++j ) {
        if( j == 15 && i == 3 ) {
          break;
        }
        string key = "stage_" + (i / 10).ToString() + (i % 10).ToString() + "-" + (j / 10).ToString() + (j % 10).ToString();
        PlayerPrefs.SetInt( key, 4 );
      }
    }
    Application.LoadLevel( 0 );
  }
  public void debugCharaAllOpen() {
    // Writes 2 to every key from chara00 to chara50, 51 keys in all.
    for( int i=0; i<51; ++i ) {
      string key = "chara" + (i / 10).ToString() + (i % 10).ToString();
      PlayerPrefs.SetInt( key, 2 );
    }
    Application.LoadLevel( 0 );
  }

  void Awake() {
    _titlePanel = this;
  }

  void Start () {
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    // A saved Localize value takes priority. With none saved, the default is Japanese only when
    // the system language is Japanese, and English otherwise.
    if( PlayerPrefs.GetString( "Localize", Application.systemLanguage.ToString() == "Japanese" ? "Japanese" : "English" ) == "Japanese" ) {
      Localization.language = "Japanese";
      // The open base marks the active language, and the close base marks the other one.
      japaneseOpneBase.SetActive( true );
      japaneseCloseBase.SetActive( false );
      englishOpenBase.SetActive( false );
      englishCloseBase.SetActive( true );
    } else {
      Localization.language = "English";
      japaneseOpneBase.SetActive( false );
      japaneseCloseBase.SetActive( true );
      englishOpenBase.SetActive( true );
      englishCloseBase.SetActive( false );
    }
  }

  /// <summary>
  /// The callback must be supplied here before gameStartButtonEvent runs, because that method calls
  /// it without a null check.
  /// </summary>
  public void init( System.Action goStageSelectEvent ) {
    this.goStageSelectEvent = goStageSelectEvent;
    gameObject.SetActive( true );
  }

  void Update () {
  
  }

  void LateUpdate() {
   
  }

  public void gameStartButtonEvent() {
    // isGameStart makes this run only once. It also blocks languageButtonEvent and
    // creditButtonEvent afterwards.
    if( !isGameStart ) {
      isGameStart = true;
      gameStartButtonObj.SetActive( false );
      languageButtonObj.SetActive( false );
      languageWindowObj.SetActive( false );
      creditButtonObj.SetActive( false );
      creditWindowObj.SetActive( false );
      // The logo slides to local y 440, and titleEnd deactivates the panel when it arrives. The
      // stage-select callback runs right away without waiting for the tween.
      iTween.MoveTo( titleLogoObj, iTween.Hash( "y", 440, "time", 0.6f, "islocal", true, "oncomplete", "titleEnd", "oncompletetarget", gameObject ) );
      goStageSelectEvent();
      Sound.playSE( "Sounds/SE_ButtonClick" );
    }
  }

  public void titleEnd() {
    gameObject.SetActive( false );
  }

  /// <summary>
  /// Swaps the title controls for the language window, and closeLanguageButtonEvent restores them.
  /// </summary>
  public void languageButtonEvent() {
    if( !isGameStart ) {
      gameStartButtonObj.SetActive( false );
      languageButtonObj.SetActive( false );
      creditButtonObj.SetActive( false );
      titleLogoObj.SetActive( false );
      languageWindowObj.SetActive( true );
      Sound.playSE( "Sounds/SE_ButtonClick" );
    }
  }

  public void closeLanguageButtonEvent() {
    languageWindowObj.SetActive( false );
    gameStartButtonObj.SetActive( true );
    languageButtonObj.SetActive( true );
    creditButtonObj.SetActive( true );
    titleLogoObj.SetActive( true );
    Sound.playSE( "Sounds/SE_ButtonClick" );
  }

  public void changeLanguageJapanEvent() {
    Localization.language = "Japanese";
    PlayerPrefs.SetString( "Localize", "Japanese" );
    japaneseOpneBase.SetActive( true );
    japaneseCloseBase.SetActive( false );
    englishOpenBase.SetActive( false );
    englishCloseBase.SetActive( true );
    Sound.playSE( "Sounds/SE_ButtonClick" );
  }

  public void changeLanguageEnglishEvent() {
    Localization.language = "English";
    PlayerPrefs.SetString( "Localize", "English" );
    japaneseOpneBase.SetActive( false );
    japaneseCloseBase.SetActive( true );
    englishOpenBase.SetActive( true );
    englishCloseBase.SetActive( false );
    Sound.playSE( "Sounds/SE_ButtonClick" );
  }

  /// <summary>
  /// Switches to the other language using the same default as Start, and saves the choice. Unlike
  /// the two explicit handlers, it leaves the open and close bases unchanged.
  /// </summary>
  public void changeLanguageButtonEvent() {
    if( PlayerPrefs.GetString( "Localize", Application.systemLanguage.ToString() == "Japanese" ? "Japanese" : "English" ) == "Japanese" ) {
      Localization.language = "English";
      PlayerPrefs.SetString( "Localize", "English" );
    } else {
      Localization.language = "Japanese";
      PlayerPrefs.SetString( "Localize", "Japanese" );
    }
  }

  /// <summary>
  /// Swaps the title controls for the credit window, and closeCreditButtonEvent restores them.
  /// </summary>
  public void creditButtonEvent() {
    if( !isGameStart ) {
      gameStartButtonObj.SetActive( false );
      languageButtonObj.SetActive( false );
      creditButtonObj.SetActive( false );
      titleLogoObj.SetActive( false );
      creditWindowObj.SetActive( true );
      Sound.playSE( "Sounds/SE_ButtonClick" );
    }
  }

  public void closeCreditButtonEvent() {
    creditWindowObj.SetActive( false );
    gameStartButtonObj.SetActive( true );
    languageButtonObj.SetActive( true );
    creditButtonObj.SetActive( true );
    titleLogoObj.SetActive( true );
    Sound.playSE( "Sounds/SE_ButtonClick" );
  }

  public void amitaroWebButtonEvent() {
    Application.OpenURL( amitaroURL );
  }

  void OnDestroy() {
    // Clears the static instance that Awake assigned.
    _titlePanel = null;
  }

}
