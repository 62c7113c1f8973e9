/*
 * Runs one stage box on the stage-select board. init reads the stage's state from PlayerPrefs,
 * styles the box, and leaves it hidden at zero scale. scaleIn and scaleOut animate it with iTween.
 * A box in state 3 plays the clown animation after scaling in, and that animation's end event runs
 * the callback from setClownEndEvent. SelectUI_Master's touch code calls pickUpScaleUp on press
 * and gameStartEvent on release.
 */
using UnityEngine;
using System.Collections;

public class StageSelectBox : MonoBehaviour
{
    /// <summary>
    /// Supplies materials and colors, and is notified when a box appears or its clear animation
    /// starts.
    /// </summary>
    private AreaSymbolObj areaSymbol;
    public TextMesh numTxt;
    public GameObject lockIcon;
    public MeshRenderer normalBase;
    public MeshRenderer hardBase;
    public GameObject clearClownObj;


    private int areaIndex;
    private int stageIndex;


    public Animator animator;
    public AnimationEvent animationEvent;

    /// <summary>
    /// For area 2 stage 7 this is stage_02-07; "_hard" is added in hard mode outside the tutorial.
    /// </summary>
    private string dataKey;


    private Collider touchCollider;

    private bool isStageTutorial;


    private System.Action clownEvent;


    /// <summary>
    /// Set by state 3 and consumed by the next scaleIn, so the clear animation runs once per init.
    /// </summary>
    private bool isClearEvent;


	// Use this for initialization
	void Start ()
    {
        
    }

    void Update ()
    {
        // Re-registers clownEndEvent with the animation event every frame.
        animationEvent.setEvent(clownEndEvent);
    }


    /// <summary>
    /// areaSymbol must be set before checkStageData reads its materials.
    /// </summary>
    public void init(AreaSymbolObj areaSymbol, int areaIndex, int stageIndex, bool isHard)
    {
        this.areaSymbol = areaSymbol;

        touchCollider = GetComponent<BoxCollider>();

        this.areaIndex = areaIndex;
        this.stageIndex = stageIndex;
        numTxt.text = (stageIndex + 1).ToString();

        // Two-digit labels shrink the font by one; stage index 9 shows "10".
        if (numTxt.text.Length > 1)
        {
            numTxt.fontSize -= 1;
        }



        isStageTutorial = PlayerPrefs.GetInt("StageTutorial", 0) == 0;


        checkStageData(isHard);

        transform.localScale = Vector3.zero;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// In the tutorial only area 0 stage 0 opens, and it is written as 1. Other areas read their
    /// key only if the previous boss value exceeds 2. Missing keys default to 1, so reachable
    /// stages start open.
    /// </summary>
    private void checkStageData(bool isHard)
    {

        // Fields are zero-padded: area 12, stage 3 gives stage_12-03.
        dataKey = "stage_" + (areaIndex / 10) + (areaIndex % 10) + "-" + (stageIndex / 10) + (stageIndex % 10);

        int clearType;

        if (isStageTutorial)
        {
            if (areaIndex == 0 && stageIndex == 0)
            {
                PlayerPrefs.SetInt(dataKey, clearType = 1);
            }
            else
            {
                clearType = 0;
            }
        }
        else if (areaIndex != 0)
        {
            // For area 1 this is stage_00-15.
            string bossStringKey = "stage_" + ((areaIndex - 1) / 10) + ((areaIndex - 1) % 10) + "-15";

            if (isHard)
            {
                dataKey += "_hard";
            }
            
            if (PlayerPrefs.GetInt(bossStringKey, 0) > 2)
            {
                clearType = PlayerPrefs.GetInt(dataKey, 1);
            }
            else
            {
                clearType = 0;
            }
        }
        else
        {
            if (isHard)
            {
                dataKey += "_hard";
            }

            clearType = PlayerPrefs.GetInt(dataKey, 1);
        }


        // States 1 and 2 look the same. State 3 uses the clear color and queues the clown
        // animation. State 4 shows the clown at once. Other values leave the scene setup.
        switch (clearType)
        {
            case 0://全く手をつけてないブロックの場合
                touchCollider.enabled = false;
                numTxt.gameObject.SetActive(false);
                normalBase.material = areaSymbol.lockMaterial;
                hardBase.material = areaSymbol.lockMaterial;
                lockIcon.SetActive(true);
                clearClownObj.SetActive(false);
                break;

            case 1://手だけをつけてクリアしてないブロックの場合
                touchCollider.enabled = true;

                if (isHard)
                {
                    numTxt.color = areaSymbol.numNomalColor;
                }
                else
                {
                    numTxt.color = areaSymbol.numNomalColor;
                }

                numTxt.gameObject.SetActive(true);
                normalBase.material = areaSymbol.openMaterial;
                hardBase.material = areaSymbol.openMaterial;
                lockIcon.SetActive(false);
                clearClownObj.SetActive(false);
                break;

            case 2://手だけをつけてクリアしたブロックの場合
                touchCollider.enabled = true;

                if (isHard)
                {
                    numTxt.color = areaSymbol.numNomalColor;
                }
                else
                {
                    numTxt.color = areaSymbol.numNomalColor;
                }

                numTxt.gameObject.SetActive(true);
                normalBase.material = areaSymbol.openMaterial;
                hardBase.material = areaSymbol.openMaterial;
                lockIcon.SetActive(false);
                clearClownObj.SetActive(false);
                break;

            case 3:
                // Lets StageSelectPanel know at least one box has a new clear pending.
                StageSelectPanel._stageSelectPanel.isNewClearEvent = true;
                touchCollider.enabled = true;

                if (isHard)
                {
                    numTxt.color = areaSymbol.clearColor;
                }
                else
                {
                    numTxt.color = areaSymbol.clearColor;
                }
                numTxt.gameObject.SetActive(true);
                normalBase.material = areaSymbol.openMaterial;
                hardBase.material = areaSymbol.openMaterial;
                lockIcon.SetActive(false);
                clearClownObj.SetActive(false);

                isClearEvent = true;
                break;
            case 4://クリア済みのブロック
                touchCollider.enabled = true;

                if (isHard)
                {
                    numTxt.color = areaSymbol.clearColor;
                }
                else
                {
                    numTxt.color = areaSymbol.clearColor;
                }
                numTxt.gameObject.SetActive(true);
                normalBase.material = areaSymbol.openMaterial;
                hardBase.material = areaSymbol.openMaterial;
                lockIcon.SetActive(false);
                clearClownObj.SetActive(true);
                break;

        }
    }


    public void setClownEndEvent(System.Action clownEvent)
    {
        this.clownEvent = clownEvent;
    }


    /// <summary>
    /// Runs as scaleIn's oncomplete; the clown transform goes to areaSymbol.
    /// </summary>
    private void clearEvent()
    {
        clearClownObj.SetActive(true);
        animator.SetTrigger("clown");
        Sound.playSE("Sounds/SE_Clown");

        areaSymbol.setCheckBossLockCount(clearClownObj.transform);
    }

    public void clownEndEvent()
    {
        // Nothing happens, not even the coin sound, until a callback is set.
        if (clownEvent != null)
        {
            Sound.playSE("Sounds/SE_Coin");
            clownEvent();
        }
    }


    public void setStageMode(bool isHard)
    {
    }

    public void setStageMode(Color color)
    {
        numTxt.color = color;
    }


    private void stageNumIn()
    {
        // Tweens the number's local scale to (0.6, 1, 1) over 0.3 s.
        iTween.ScaleTo(numTxt.gameObject, iTween.Hash("scale",new Vector3(0.6f, 1, 1), "time", 0.3f,"islocal",true));
    }



    public void pickUpScaleUp()
    {
        // Stops running tweens so only this scale drives the box; easeOutBack overshoots before
        // settling at 1.2.
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.12f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }


    public void scaleIn()
    {
        gameObject.SetActive(true);

        // State 0 hides the number, so locked boxes stay untappable after scaleIn.
        if (numTxt.gameObject.activeSelf)
        {
            touchCollider.enabled = true;
        }

        iTween.Stop(gameObject);


        Hashtable hash = new Hashtable();
        hash.Add("scale", Vector3.one);
        hash.Add("time", 0.6f);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutBounce);

        if (isClearEvent)
        {
            isClearEvent = false;
            hash.Add("oncomplete", "clearEvent");
        }
        else
        {
            // Without a pending clear, areaSymbol.setGemActive is called at once instead of after
            // the animation.
            areaSymbol.setGemActive();
        }

        iTween.ScaleTo(gameObject, hash);
    }

    public void scaleOut()
    {
        iTween.Stop(gameObject);

        // Touch is off at once so a shrinking box can't be tapped; activeOff hides it after 0.4 s.
        touchCollider.enabled = false;

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.4f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "activeOff"));
    }


    private void activeOff()
    {
        gameObject.SetActive(false);
    }





    public void gameStartEvent()
    {
        // Order: lock select input, record area and stage, save the area so init reopens there,
        // then add the loading panel.
        GameMainUIPanel.debugResetRetryCount();

        SelectUI_Master._selectUI_Master.gameStartEvent();

        MainGame_Master.setStageIndex(areaIndex, stageIndex);

        PlayerPrefs.SetInt("LastPlayAreaIndex", areaIndex);

        NGUITools.AddChild(SelectUI_Master._selectUI_Master.gameObject, (GameObject)Resources.Load("UI/UI_LoadingGamePanel"));

        Sound.playSE("Sounds/SE_ButtonClick");
    }
}
