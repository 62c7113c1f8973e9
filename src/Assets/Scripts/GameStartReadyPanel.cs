/*
 * Opens the play screen with a growing hole in a black mask and starts the ready cue. The cue
 * starts only after the hole has finished opening and charaLandStart has been called, in either
 * order. When the cue reports its end, the stored start action runs and the panel hides itself.
 */
using UnityEngine;

public class GameStartReadyPanel : MonoBehaviour
{
  public static GameStartReadyPanel _GameStartReadyPanel;

  public GameObject maskHole;
  System.Action startEvent;
  public ReadyGo readyGo;

  private bool isStart;
  private bool isCharaLand;

	void Awake()
  {
    _GameStartReadyPanel = this;
  }

	// GameMainUIPanelから 一番最初に既に設定されたキャラに対して引き渡されてます。
	public void charaLandStart()
	{
		// One of the two conditions Update waits for before the ready cue starts.
		isCharaLand = true;
	}

	// Use this for initialization
	void Start ()
  {
    // Grows the hole to 11x over 0.7 s, then blackOpenEvent sets the other start condition.
    iTween.ScaleTo(this.maskHole, iTween.Hash(
    "scale", Vector3.one * 11f,
    "time", 0.7f,
    "islocal", true,
    "oncompletetarget", this.gameObject,
    "oncomplete", "blackOpenEvent",
    "easetype", iTween.EaseType.linear
    ));
	}

  // スタートすると穴あき演出が終わりに近づいたら始める
  // ちゃいキャラが位置についたら始める
	void Update ()
  {
    // Both flags are cleared once the cue is shown, so it starts only once.
    if (isStart && isCharaLand)
    {
      readyGo.gameObject.SetActive(true);
      isStart = false;
      isCharaLand = false;
    }
	}

  // イベント完了
  private void blackOpenEvent()
  {
    isStart = true;
  }

  // ゲームスタートイベント
  public void setGameStartEvent(System.Action action)
  {
    startEvent = action;
    // The cue calls the private wrapper, so the panel also hides after the caller's action.
    readyGo.setGameStartEvent(gameStartEvent);
  }

  private void gameStartEvent()
  {
    // setGameStartEvent must have run first, or startEvent is null here.
    startEvent();
    this.gameObject.SetActive(false);
  }

  void OnDestroy()
  {
    if (_GameStartReadyPanel != null)
      _GameStartReadyPanel = null;
  }
}
