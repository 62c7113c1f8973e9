/*
 * Drives a boss-area coin that starts at zero scale, spins open, then shows an area-open message
 * and can start that area's boss stage. openEvent starts a looping spin sound and a rotation
 * tween, and iTween calls openBossCoinMessage when the spin finishes. That method plays the open
 * effects, unlocks tapping and spawns the message panel. The panel is handed openEventEnd, which
 * runs whatever action was stored earlier through setOpenEndActiveAction. The scale methods each
 * stop any running scale tween first, so only the latest one moves the coin.
 */
using UnityEngine;

public class BossCoin : MonoBehaviour
{
    public int areaIndex { get; set; }

    public Collider collider;

    public TweenScale tweenScale;

    public GameObject openEffect;
    public ParticleSystem openEffectParticle;

    System.Action openEndActiveAction;

    // Use this for initialization
    void Start()
    {
        // Hidden until scaleIn tweens the scale up to one.
        this.transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing when no collider is assigned. The same guard appears in tapLock and tapUnlock.
    /// </summary>
    public void openEvent()
    {
        if (collider == null) return;

        Sound.playLoopSE("Sounds/SE_CoinSpin");
        // A y target of 900 degrees is two and a half turns, so the coin ends facing the other
        // way. tapUnlock then snaps it back to 0. The completion callback is looked up by its
        // method name, so renaming openBossCoinMessage breaks it.
        iTween.RotateTo(gameObject, iTween.Hash("y", 900, "time", 1.4f
            , "oncompletetarget", gameObject, "oncomplete", "openBossCoinMessage"
            , "easetype", iTween.EaseType.easeInBack));
    }

    public void setOpenEndActiveAction(System.Action action)
    {
        openEndActiveAction = action;
    }

    /// <summary>
    /// Runs only as the iTween completion of the spin started in openEvent.
    /// </summary>
    void openBossCoinMessage()
    {
        Sound.stopLoopSE();

        tweenScale.Play();

        openEffect.SetActive(true);
        openEffectParticle.Play();
        // Re-enables the collider and resets rotation after the spin.
        tapUnlock();
        
        Sound.playSE("Sounds/SE_CoinOpen");
        // The message is attached under the parent of the UI camera's transform.
        var openMessage = NGUITools.AddChild(UICamera.mainCamera.transform.parent.gameObject, Resources.Load("UI/UI_OpenAreaMessage") as GameObject).GetComponent<OpenAreaMessage>();
        openMessage.setBossOpenAction(openEventEnd);
    }

    /// <summary>
    /// Does nothing if setOpenEndActiveAction was never called.
    /// </summary>
    void openEventEnd()
    {
        if(openEndActiveAction != null) openEndActiveAction();
    }

    public void tapLock()
    {
        if (collider == null) return;

        collider.enabled = false;
        // Turned 180 degrees about y, the reverse of tapUnlock.
        this.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
    }

    public void tapUnlock()
    {
        if (collider == null) return;

        collider.enabled = true;
        this.transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
    }

    public void gameStartEvent()
    {
        GameMainUIPanel.debugResetRetryCount();
        SelectUI_Master._selectUI_Master.gameStartEvent();
        // Selects stage 15 of this coin's area and remembers the area under LastPlayAreaIndex.
        MainGame_Master.setStageIndex(areaIndex, 15);

        PlayerPrefs.SetInt("LastPlayAreaIndex", areaIndex);
        NGUITools.AddChild(SelectUI_Master._selectUI_Master.gameObject, Resources.Load("UI/UI_LoadingGamePanel") as GameObject);

        Sound.playSE("Sounds/SE_GetStrongItem");
    }

    public void pickUpScaleUp()
    {
        iTween.Stop(gameObject, "scale");
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }

    public void scaleIn()
    {
        iTween.Stop(gameObject, "scale");
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.6f, "easetype", iTween.EaseType.easeOutBounce));
    }

    public void scaleOut()
    {
        iTween.Stop(gameObject, "scale");
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.4f));
    }
}
