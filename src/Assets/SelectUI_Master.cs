/*
 * Runs the stage-select scene's main camera. On the first entry the camera orbits the last played
 * area and a title panel is shown. After that, or straight away on later entries, the camera flies
 * into the stage view. The singleton and the static isStartGame flag keep their values across
 * scene loads, so Awake and init branch on whether the title has been passed. Camera flights are
 * paired iTween tweens guarded by isCamMoving, and completeCamMove clears that guard and then runs
 * the pending callback. press, drag and dragEcho pan the camera along x between unlocked areas,
 * let it coast on its Rigidbody, then snap it to the nearest area and report that area to
 * StageSelectPanel.
 */
using UnityEngine;

public class SelectUI_Master : MonoBehaviour
{
    /// <summary>
    /// Speed in world units per second along x; when the coasting camera drops below it, dragEcho
    /// stops the camera and snaps it to an area.
    /// </summary>
    private const float echoStopVelocity = 3.0f;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; StageSelectBox reaches the current instance through
    /// it.
    /// </summary>
    public static SelectUI_Master _selectUI_Master;



    /// <summary>
    /// Static, so it survives scene reloads: it stays false until goStageSelectEvent runs, and it
    /// decides whether the System prefab, the title orbit and the title panel happen.
    /// </summary>
    private static bool isStartGame;
    public GameObject stageSelectPanelObj;
    private Camera mainCam;
    private Transform mainCamTransform;

    /// <summary>
    /// Point the camera faces; setCamMove tweens it toward the new target while updateCamPos
    /// re-aims the camera at it on every step.
    /// </summary>
    private Vector3 camLookAtTarget;

    /// <summary>
    /// Set by setCamMove and drag, cleared by completeCamMove and by dragEcho's snap; while it is
    /// set, all three public move methods refuse to start.
    /// </summary>
    private bool isCamMoving;

    private Rigidbody mainCamRigidbody;

    /// <summary>
    /// World-space x offset from the latest drag step; it is zero only if no drag since the press
    /// moved the camera.
    /// </summary>
    private Vector3 camSwipeSpeed;

    /// <summary>
    /// Screen x of the finger as of the last drag step, so each step converts only the new delta.
    /// </summary>
    private float tmpTouchPosX;

    /// <summary>
    /// Pan limits along x: the first area's stop, and the stop of the first area whose boss stage
    /// value is below 3.
    /// </summary>
    private float minStageCamPosX;
    private float maxStageCamPosX;
    /// <summary>
    /// Stop x of the last snap; the area sound plays only when a snap lands somewhere else.
    /// </summary>
    private float lastCamPosX;

    public Transform startCamPosObj;
    public Transform startCamLookTargetObj;
    public Transform stageCamPosObj;
    public Transform stageCamLookTargetObj;
    public Transform stageCamPosObj_Pad;
    /// <summary>
    /// Area markers; init takes the first and last entries as the pan limits, so the list is
    /// expected to run in increasing x.
    /// </summary>
    public Transform[] areaPosTargetList;


    public Transform menuObj;

    /// <summary>
    /// Degrees per second of the title orbit in Update.
    /// </summary>
    private float startCamRotateSpeed = 10.0f;

    /// <summary>
    /// Current area; it must be below areaPosTargetList.Length because it indexes the arrays
    /// unchecked.
    /// </summary>
    private int selectAreaIndex;

    private float[] areaPosXList;

    public GameObject leftIconObj;
    public GameObject rightIconObj;


    /// <summary>
    /// Stage-view camera position; setAreaCamPos changes only its x.
    /// </summary>
    public Vector3 stageCamPos;
    private Vector3 stageCamLookTarget;

    /// <summary>
    /// Run by completeCamMove with selectAreaIndex; every public move method replaces it except the
    /// direct-gacha branch of stageSelectCamMove(float).
    /// </summary>
    private System.Action<int> camMoveCompleteAction;

    /// <summary>
    /// When true, the next stageSelectCamMove(float) clears it, moves in zero time and opens the
    /// gacha through MenuPanel.
    /// </summary>
    public static bool isDirectGacha;


    /// <summary>
    /// True while the StageTutorial pref is 0; it shifts the stage anchors and keeps
    /// completeCamMove from activating the menu.
    /// </summary>
    private bool isStageTutorial;


    /// <summary>
    /// Only before the title has been passed is the System prefab instantiated, so later entries to
    /// the scene do not create it again.
    /// </summary>
    void Awake()
    {
        _selectUI_Master = this;

        MainGame_Master.setNomalPlayModeType();


        if (!isStartGame)
        {
            Instantiate((GameObject)Resources.Load("System/System"));
        }		
	}
	
	// Use this for initialization
	void Start ()
    {
        init();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Before the title the camera orbits the vertical axis through the selected marker's x;
        // afterwards the menu object follows only the camera's x.
        if (!isStartGame)
        {
            mainCamTransform.RotateAround(new Vector3(areaPosTargetList[selectAreaIndex].position.x, 0, 0), Vector3.up, startCamRotateSpeed * Time.deltaTime);
        }
        else
        {
            menuObj.position = new Vector3(mainCamTransform.position.x, menuObj.position.y, menuObj.position.z);
        }

    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Order matters: the area stops must exist before the poses, limits and icons are computed,
    /// and the anchors are read before they are destroyed.
    /// </summary>
    private void init()
    {
        Time.timeScale = 1.0f;
        mainCam = Camera.main;
        mainCamTransform = mainCam.transform;
        mainCamRigidbody = mainCam.GetComponent<Rigidbody>();
        camSwipeSpeed = Vector3.zero;

        selectAreaIndex = PlayerPrefs.GetInt("LastPlayAreaIndex", 0);

        areaPosXList = new float[areaPosTargetList.Length];

        for (int i = 0; i < areaPosTargetList.Length; i++)
        {
            // Each stop sits 1.7 units left of its marker; a marker at x=10 gives a stop at 8.3.
            areaPosXList[i] = areaPosTargetList[i].position.x - 1.7f;
        }

        lastCamPosX = areaPosXList[selectAreaIndex];

        Vector3 startCamPos = new Vector3(areaPosTargetList[selectAreaIndex].position.x, startCamPosObj.position.y, startCamPosObj.position.z);
        Vector3 startCamLookTarget = new Vector3(areaPosTargetList[selectAreaIndex].position.x, startCamLookTargetObj.position.y, startCamLookTargetObj.position.z);


        setCamPos(startCamPos, startCamLookTarget);


        // Height/width ratios above 0.67567 swap in the _Pad anchor: 768x1024 gives 1.33 and uses
        // it, while 1920x1080 gives 0.5625 and does not.
        if ((float)Screen.height * 1.0f / Screen.width > 0.67567f)
        {
            stageCamPosObj = stageCamPosObj_Pad;
        }


        isStageTutorial = PlayerPrefs.GetInt("StageTutorial", 0) == 0;

        if (isStageTutorial)
        {
            // Offset before stageCamPos reads the anchors, so every stage-view move in this
            // session uses the shifted pose.
            stageCamPosObj.position += new Vector3(0, -0.3f, 0.52f);
            stageCamLookTargetObj.position += new Vector3(0, 0.5f, 0);
        }

        stageCamPos = new Vector3(areaPosXList[selectAreaIndex], stageCamPosObj.position.y, stageCamPosObj.position.z);
        stageCamLookTarget = new Vector3(areaPosXList[selectAreaIndex], stageCamLookTargetObj.position.y, stageCamLookTargetObj.position.z);


        minStageCamPosX = areaPosXList[0];
        maxStageCamPosX = areaPosXList[areaPosXList.Length - 1];

        // For i=3 the key is stage_03-15; if every boss value is 3 or more, the limit stays at the
        // last area.
        for (int i = 0; i < areaPosXList.Length; i++)
        {
            string dataKey = "stage_" + (i / 10) + (i % 10) + "-15";  //ボス面

            if (PlayerPrefs.GetInt(dataKey, 0) < 3)
            {
                maxStageCamPosX = areaPosXList[i];

                break;
            }
        }

        if (selectAreaIndex == 0)
        {
            leftIconObj.SetActive(false);

            if (minStageCamPosX == maxStageCamPosX)
            {
                rightIconObj.SetActive(false);
            }
        }
        else
        {
            if (areaPosXList[selectAreaIndex] == maxStageCamPosX)
            {
                rightIconObj.SetActive(false);
            }
        }


        // The Vector3 fields already hold copies of the positions they need, so the anchor objects
        // can go.
        Destroy(startCamPosObj.gameObject);
        Destroy(startCamLookTargetObj.gameObject);
        Destroy(stageCamPosObj.gameObject);
        Destroy(stageCamPosObj_Pad.gameObject);
        Destroy(stageCamLookTargetObj.gameObject);

        startCamPosObj = null;
        startCamLookTargetObj = null;
        stageCamPosObj = null;
        stageCamLookTargetObj = null;


        // First entry waits for the title panel's callback; later entries go straight to the stage
        // view.
        if (!isStartGame)
        {
            gameTitleSet();
        }
        else
        {
            goStageSelectEvent();
        }
    }

    private void gameTitleSet()
    {
        GameObject titlePanelObj = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("UI/UI_TitlePanel"));

        TitlePanel tp = titlePanelObj.GetComponent<TitlePanel>();

        // goStageSelectEvent is the callback that starts the stage view; completeCamMove destroys
        // the title panel afterwards.
        tp.init(goStageSelectEvent);
    }


    private void goStageSelectEvent()
    {
        // Setting the static flag stops the orbit in Update and makes later loads skip the title.
        isStartGame = true;

        stageSelectPanelObj.SetActive(true);

        stageSelectCamMove(1.5f);
    }

    public bool stageSelectCamMove(float time)
    {
        if (isCamMoving)
        {
            return false;
        }


        float t = time;
        if (isDirectGacha)
        {
            isDirectGacha = false;
            t = 0;
            MenuPanel._menuPanel.directGachaEvent(1);   
        }
        else
        {
            camMoveCompleteAction = StageSelectPanel._stageSelectPanel.onStartActive;
        }



        setCamMove(stageCamPos, stageCamLookTarget, t);


        return true;
    }

    /// <summary>
    /// Wraps the parameterless callback to fit the Action&lt;int&gt; slot, discarding the area
    /// index.
    /// </summary>
    public bool stageSelectCamMove(System.Action completeAction)
    {
        if (isCamMoving)
        {
            return false;
        }

        camMoveCompleteAction = delegate (int areaIndex) { completeAction(); };

        setCamMove(stageCamPos, stageCamLookTarget, 1.5f);


        return true;
    }

    public bool menuCamMove(System.Action<int> completeAction)
    {
        if (isCamMoving)
        {
            return false;
        }


        // Hides the stage content, then flies for 1 s to 3.4 above and 5 behind menuObj while
        // facing it; menuObj tracks the camera's x, so the flight stays in line with the current
        // area.
        if (StageSelectPanel._stageSelectPanel != null)
        {
            StageSelectPanel._stageSelectPanel.offStageActive();
        }
        


        camMoveCompleteAction = completeAction;


        setCamMove(menuObj.position + new Vector3(0, 3.4f, -5), menuObj.position, 1.0f);


        return true;
    }



    private void setCamPos(Vector3 camPos, Vector3 lookTarget)
    {
        mainCamTransform.position = camPos;

        mainCamTransform.LookAt(lookTarget);

        camLookAtTarget = lookTarget;
    }



    /// <summary>
    /// Both tweens share a time and easing: MoveTo moves the camera and re-aims it each step, and
    /// ValueTo blends the look target. Only MoveTo reports completion. Zeroing the velocity keeps
    /// coasting from adding to the tween.
    /// </summary>
    private void setCamMove(Vector3 nextCamPos,Vector3 nextCamLookTarget,float time)
    {
        isCamMoving = true;

        mainCamRigidbody.velocity = Vector3.zero;

        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", nextCamPos, "time", time, "onupdatetarget",gameObject, "onupdate", "updateCamPos", "oncompletetarget", gameObject, "oncomplete", "completeCamMove", "easetype", iTween.EaseType.easeInOutCubic));

        iTween.ValueTo(gameObject, iTween.Hash("from", camLookAtTarget, "to", nextCamLookTarget, "time", time, "onupdatetarget", gameObject, "onupdate", "updateCamLookAt", "easetype", iTween.EaseType.easeInOutCubic));
    }

    private void updateCamPos()
    {
        mainCamTransform.LookAt(camLookAtTarget);
    }

    private void updateCamLookAt(Vector3 value)
    {
        camLookAtTarget = value;
    }


    private void completeCamMove()
    {
        // Cleared before the callback runs, so the callback may start another move.
        isCamMoving = false;


        if (camMoveCompleteAction != null)
        {
            camMoveCompleteAction(selectAreaIndex);
        }

        if (!isStageTutorial)
        {
            MenuPanel._menuPanel.onActive();
        }

        if (TitlePanel._titlePanel != null)
        {
            Destroy(TitlePanel._titlePanel.gameObject);
        }
    }














    /// <summary>
    /// Reads Input.touches[0], so at least one touch must be active. A press stops tweens and
    /// coasting and enlarges the tapped box or coin; a release without a drag starts that stage.
    /// </summary>
    public void press(bool isDown)
    {
        Vector3 tp = Input.touches[0].position;

        Ray ray = Camera.main.ScreenPointToRay(tp);

        RaycastHit hit = new RaycastHit();








        if (isDown)
        {
            tmpTouchPosX = tp.x;

            mainCamRigidbody.velocity = Vector3.zero;
            camSwipeSpeed = Vector3.zero;
            iTween.Stop(Camera.main.gameObject);

            if (camSwipeSpeed.x == 0 && Physics.Raycast(ray, out hit))
            {
                string tag = hit.collider.tag;

                if (tag == "StageSelectBox")
                {
                    hit.collider.GetComponent<StageSelectBox>().pickUpScaleUp();
                }
                else if (tag == "Boss")
                {
                    hit.collider.GetComponent<BossCoin>().pickUpScaleUp();
                }

            }
        }
        else
        {
            if (camSwipeSpeed.x == 0 && Physics.Raycast(ray, out hit))
            {
                //　もしRayを飛ばして何かに当たったらの処理
                string tag = hit.collider.tag;

                if (tag == "StageSelectBox")
                {
                    hit.collider.GetComponent<StageSelectBox>().gameStartEvent();

                    StageSelectPanel._stageSelectPanel.stageTutorialObj.SetActive(false);
                }
                else if (tag == "Boss")
                {
                    hit.collider.GetComponent<BossCoin>().gameStartEvent();
                }
            }

            // Inside the limits the last per-frame offset becomes velocity: 0.1 units at 60 fps
            // gives 6 units per second.
            if (mainCamTransform.position.x <= minStageCamPosX || mainCamTransform.position.x >= maxStageCamPosX)
            {
                mainCamRigidbody.velocity = Vector3.zero;
            }
            else
            {
                mainCamRigidbody.velocity = camSwipeSpeed / Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Converts the screen delta into a world x offset at a depth of minus the camera's z, taken as
    /// old minus new so the camera moves opposite to the finger. It clamps to the limits and
    /// returns false if it clamped. Setting isCamMoving blocks other moves until dragEcho snaps.
    /// </summary>
    public bool drag(Vector2 delta)
    {
        bool ret = true;

        isCamMoving = true;

        camSwipeSpeed = mainCam.ScreenToWorldPoint(new Vector3(tmpTouchPosX, 0, -mainCamTransform.position.z)) - mainCam.ScreenToWorldPoint(new Vector3(tmpTouchPosX + delta.x, 0, -mainCamTransform.position.z));

        tmpTouchPosX = tmpTouchPosX + delta.x;


        Vector3 newCamPos = mainCamTransform.position + camSwipeSpeed;

        if (newCamPos.x < minStageCamPosX)
        {
            newCamPos.x = minStageCamPosX;
            leftIconObj.SetActive(false);
            ret = false;
        }
        else if (newCamPos.x > maxStageCamPosX)
        {
            newCamPos.x = maxStageCamPosX;
            rightIconObj.SetActive(false);
            ret = false;
        }


        // Icons are recomputed from the final position each step, so both reappear once the camera
        // leaves an edge.
        if (newCamPos.x == minStageCamPosX)
        {
            leftIconObj.SetActive(false);
            if (minStageCamPosX == maxStageCamPosX)
            {
                rightIconObj.SetActive(false);
            }
            else
            {
                rightIconObj.SetActive(true);
            }
        }
        else
        {
            leftIconObj.SetActive(true);
            if (newCamPos.x == maxStageCamPosX)
            {
                rightIconObj.SetActive(false);
            }
            else
            {
                rightIconObj.SetActive(true);
            }
        }


        mainCamTransform.position = newCamPos;


        return ret;
    }

    /// <summary>
    /// Returns true while the camera is still coasting; past a limit the coast is cut to zero so
    /// the snap happens at once.
    /// </summary>
    public bool dragEcho()
    {
        bool isEcho = true;

        if (mainCamTransform.position.x < minStageCamPosX || mainCamTransform.position.x > maxStageCamPosX)
        {
            mainCamRigidbody.velocity = Vector3.zero;
        }

        if (Mathf.Abs(mainCamRigidbody.velocity.x) < echoStopVelocity)
        {
            isEcho = false;

            mainCamRigidbody.velocity = Vector3.zero;


            float cur = mainCamTransform.position.x;
            int curAreaIndex = 0;
            float nextPosx = 0;
            float lenth = 0;

            // A tie keeps the lower index, because only a strictly smaller distance replaces the
            // best.
            for (int i = 0; i < areaPosXList.Length; i++)
            {
                float tmpLenth = Mathf.Abs(areaPosXList[i] - cur);

                if (i == 0 || tmpLenth < lenth)
                {
                    curAreaIndex = i;
                    lenth = tmpLenth;
                    nextPosx = areaPosXList[i];
                }
            }

            // 5 units per second capped at 0.8 s: 2 units takes 0.4 s, and 6 units would take 1.2
            // s, so it takes 0.8 s.
            float moveTime = lenth / 5.0f;

            if (moveTime > 0.8f)
            {
                moveTime = 0.8f;
            }

            selectAreaIndex = curAreaIndex;
            DebugButton.areaIndex = selectAreaIndex;

            setAreaCamPos();

            // Only x changes, so the next setCamMove starts facing the new stop.
            camLookAtTarget.x = nextPosx;


            if (lastCamPosX != nextPosx)
            {
                Sound.playSE("Sounds/SE_MoveArea");
            }
            lastCamPosX = nextPosx;


            if (selectAreaIndex == 0)
            {
                leftIconObj.SetActive(false);

                if (minStageCamPosX == maxStageCamPosX)
                {
                    rightIconObj.SetActive(false);
                }
            }
            else
            {
                if (areaPosXList[selectAreaIndex] == maxStageCamPosX)
                {
                    rightIconObj.SetActive(false);
                }
            }
            


            // This tween has no callbacks, and the guard is cleared without waiting for it.
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", nextPosx, "time", moveTime));

            isCamMoving = false;
        }

        return isEcho;
    }



    //ステージ選択の処理

    private void setAreaCamPos()
    {
        // Keeps y and z from init, so the next stageSelectCamMove targets the newly chosen area.
        stageCamPos = new Vector3(areaPosXList[selectAreaIndex], stageCamPos.y, stageCamPos.z);
        stageCamLookTarget = new Vector3(areaPosXList[selectAreaIndex], stageCamLookTarget.y, stageCamLookTarget.z);

        StageSelectPanel._stageSelectPanel.onStageActive(selectAreaIndex);
    }





    public void gameStartEvent()
    {
        StageSelectPanel._stageSelectPanel.inputLock();
    }




    /// <summary>
    /// Only the instance reference is cleared; isStartGame and isDirectGacha keep their values.
    /// </summary>
    void OnDestroy()
    {
        _selectUI_Master = null;
    }
}
