/*
 * Plays the mask-hole scale tween centred on the player, then runs the action registered as the
 * tween's finish callback. That action is one of three: reload the current scene, load 00Title, or
 * show the try-select UI for game over. Each *Init method sets its callback before it starts the
 * tween.
 */
using UnityEngine;

public class TrySelectBlackPanel : MonoBehaviour {

    public GameObject   maskHole;
    public TweenScale   tweenMaskScale;

    public GameObject[] trySelectUIList;

	// Use this for initialization
	void Start () {
        // A time scale of 0 freezes scaled time for as long as nothing resets it.
        Time.timeScale = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void gameRetryInit(Transform player) {
        tweenMaskScale.SetOnFinished(gameRetry);
        holeScaleAnim(player);

        Sound.playSE("Sounds/SE_Hole");
    }

    public void backStageSelectInit(Transform player) {
        tweenMaskScale.SetOnFinished(backStageSelect);
        holeScaleAnim(player);
    }

    public void gameOverInit(Transform player) {
        tweenMaskScale.SetOnFinished(gameOver);

        // SE再生
        Sound.playSE("Sounds/SE_GameOver");
        holeScaleAnim(player);
        
        // SE再生
        Sound.playSE("Sounds/SE_Hole");
    }

    void holeScaleAnim(Transform targetPlayer) {

        // Converts the player's world position, through the main camera, into local coordinates
        // under this panel's parent, so the hole opens over the player.
        maskHole.transform.localPosition = (Vector3)SystemEvent.worldToScreenUIPoint( targetPlayer, Camera.main, transform.parent, UICamera.mainCamera );
        tweenMaskScale.PlayForward();
    }

    public void gameRetry() {
        GameMainUIPanel.debugRetryCount++;

        foreach(GameObject gobj in trySelectUIList) {
            gobj.SetActive(false);
        }

        // Reloads the scene that is currently loaded, by its index.
        Application.LoadLevel( Application.loadedLevel );
    }

    // バトル開始画面に戻る
    public void backStageSelect() {

        foreach(GameObject gobj in trySelectUIList) {
            gobj.SetActive(false);
        }

        // SE再生
        Sound.playSE("Sounds/SE_Chick");

        // BGM停止
        Sound.stopBGM(0.5f);


        // ステージ選択シーンに戻る
        Application.LoadLevel( "00Title" );
    }

    // ゲームオーバー
    public void gameOver() {

        // BGM停止
        Sound.stopBGM();
        // Stops the BGM and the looping SE before the one-shot game-over sound and before the
        // try-select UI is shown.
        Sound.stopLoopSE();

        // SE再生
        Sound.playSE("Sounds/SE_PushEnemy");

        for(int i = 0; i < trySelectUIList.Length; i++) {
            trySelectUIList[i].SetActive(true);
        }
    }

}
