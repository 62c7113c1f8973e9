/*
 * Shows one area marker on the stage-select map, driven by saved progress in PlayerPrefs. It picks
 * the open or locked material, sets up each StageSelectBox, and counts cleared stages to decide
 * how many boss gems to show. It also sets the area's -15 entry once every gem is earned. Progress
 * keys are "stage_" plus a two-digit area, a dash and a two-digit stage, so area 3 stage 7 reads
 * stage_03-07. When a gem was newly earned, setCheckBossLockCount starts a fly-in that Update
 * drives until the gem lands and StageSelectPanel input is restored.
 */
using UnityEngine;

public class AreaSymbolObj : MonoBehaviour
{

	/*配置されたarea表示物に格納するオブジェクト*/
    public Transform areaTagTarget;

    /// <summary>
    /// Area number used in every progress key; area 0 always shows the open material.
    /// </summary>
    public int areaIndex = 0;
    public StageSelectBox[] stageSelectBoxList;
    public BossCoin bossCoin;
    public GameObject openEffect;
    public Material symbolOpenMaterial, symbolLockMaterial;
    public MeshRenderer meshRenderer;
    public MeshRenderer clearHiyokoObj;
    public Material openMaterial, lockMaterial;
    public Color numNomalColor;
    public Color clearColor;
    public GameObject bossCoinObj;
    public GameObject[] bossGemList;
    /// <summary>
    /// Gem slot for the latest cleared count, assigned only in init's partial-clear branch;
    /// setCheckBossLockCount and Update depend on it being set.
    /// </summary>
    private GameObject clearTargetGem;
    /// <summary>
    /// Number of cleared stages in this area, capped at the number of boss gems.
    /// </summary>
    public int clearStageCount;

    /*ボス解除イベント用*/
    public GameObject getGemEffect;
    public Transform getGemLineEffect;
    private Vector3 gemEndPos;
    /// <summary>
    /// True while a gem still has to fly in; cleared once it lands.
    /// </summary>
    private bool isBossUnlockEvent;
    private bool isUnlockStart;
    public Transform gemRollTarget;
    public Transform gemPosTarget;
    /*ボス解除イベント用*/
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        init();
    }

    void init()
    {
		// Checks the previous area's -15 entry: for areaIndex 12 the key is stage_11-15 (11/10 =
		// 1, 11%10 = 1), and a value above 3 opens this symbol.
		if (areaIndex == 0 || PlayerPrefs.GetInt("stage_" + ((areaIndex - 1) / 10) + ((areaIndex - 1) % 10) + "-15", 0) > 3)
		{
			meshRenderer.material = symbolOpenMaterial;

            if (clearHiyokoObj != null)
            {
                clearHiyokoObj.material = symbolOpenMaterial;
            }
		}
		else
		{
			meshRenderer.material = symbolLockMaterial;

            if (clearHiyokoObj != null)
            {
                clearHiyokoObj.material = symbolLockMaterial;
            }
		}

        if (bossCoin != null)
        {
            bossCoin.areaIndex = areaIndex;
        }

        for (int i = 0; i < stageSelectBoxList.Length; i++)
        {
            stageSelectBoxList[i].init(this, areaIndex, i, false);
        }

        bool isStageClear = false;
        clearStageCount = 0;
        string stageName = "stage_" + areaIndex / 10 + areaIndex % 10 + "-";
        for (int i = 0; i < stageSelectBoxList.Length; i++)
        {
            string nextStageName = stageName + i / 10 + i % 10;
            int nextStageStar = PlayerPrefs.GetInt(nextStageName, 0);
            // A value of 3 or more counts as cleared; exactly 3 is rewritten to 4, so only this
            // first pass sets isStageClear and later loads count the stage without treating it as
            // new.
            if (nextStageStar >= 3)
            {
                if (nextStageStar == 3)
                {
                    PlayerPrefs.SetInt(nextStageName, 4);
                    isStageClear = true;
                }
                clearStageCount++;
            }
        }

        // All gems earned: the first time only the -15 entry goes from 0 to 1, and on later loads
        // bossCoin.tapUnlock is called instead.
        if(clearStageCount >= bossGemList.Length)
        {
            clearStageCount = bossGemList.Length;
            if (PlayerPrefs.GetInt("LastPlayAreaIndex", 0) == areaIndex)
            {
                StageSelectPanel._stageSelectPanel.isGemCountMax = true;
            }

            string stageBossName = "stage_" + areaIndex / 10 + areaIndex % 10 + "-15";
            if (PlayerPrefs.GetInt(stageBossName, 0) == 0)
            {
                PlayerPrefs.SetInt(stageBossName, 1);
            }
            else
            {
                if (bossCoin != null)
                {
                    bossCoin.tapUnlock();
                }
            }
        }else if(clearStageCount > 0)
        {
            // Partial progress arms the gem event and targets the newest gem, e.g. 2 clears
            // selects bossGemList[1].
            isBossUnlockEvent = true;
			if(clearStageCount >= bossGemList.Length)
			{
				clearStageCount = bossGemList.Length;
			}
            clearTargetGem = bossGemList[clearStageCount - 1];

			//このエリアで宝石を手に入れていた場合
			if(isStageClear)
			{
				clearTargetGem.transform.localScale = Vector3.zero;
			}
        }

        for (int i = 0; i < clearStageCount; i++)
        {
            bossGemList[i].SetActive(true);
        }
    }

    public void setGemActive()
    {
        for (int i = 0; i < clearStageCount; i++)
        {
            bossGemList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Runs only while the -15 entry is still 0, and needs clearTargetGem from init. It moves the
    /// gem to the cleared block's position, saves its slot (nudged 0.03 toward the camera on z) as
    /// the landing point, and starts Update's movement.
    /// </summary>
    public void setCheckBossLockCount(Transform clearBlock)
    {
        if (PlayerPrefs.GetInt("stage_" + areaIndex / 10 + areaIndex % 10 + "-15", 0) == 0)
        {
            Vector3 gemPos = clearTargetGem.transform.position + new Vector3(0, 0, -0.03f);
            gemRollTarget.position = gemPos;
            gemEndPos = gemPos;
            clearTargetGem.transform.position = clearBlock.position;
            getGemLineEffect.parent = clearTargetGem.transform;
            getGemLineEffect.localPosition = Vector3.zero;
            clearTargetGem.transform.localScale = Vector3.zero;
            gemRollTarget.gameObject.SetActive(true);
            isUnlockStart = true;
            getGemLineEffect.gameObject.SetActive(true);
            for (int i = 0; i < clearStageCount; i++)
            {
                bossGemList[i].SetActive(true);
            }
            GameObject gemLine = (GameObject)(Instantiate(Resources.Load("Effects/GemLineEffect")));
            gemLine.transform.parent = clearTargetGem.transform;
            gemLine.transform.localPosition = Vector3.zero;
            Sound.playSE("Sounds/SE_FlyingGem");
        }
    }

    void Update()
    {
        if (isBossUnlockEvent)
        {
            if (isUnlockStart)
            {
                // Moves a fraction deltaTime*15 of the way toward gemPosTarget each frame, but the
                // landing test measures distance to gemEndPos.
                clearTargetGem.transform.position = Vector3.Slerp(clearTargetGem.transform.position, gemPosTarget.position, Time.deltaTime * 15);
                if (Vector3.Distance(clearTargetGem.transform.position, gemEndPos) < 0.03f)
                {
                    // On landing it snaps the gem to its slot, plays the effect, re-enables panel
                    // input and scales the gem up, and clears both flags so this runs once.
                    Sound.playSE("Sounds/SE_SetGem");
                    Vector3 v = gemEndPos;
                    getGemEffect.transform.position = v;
                    clearTargetGem.transform.position = v;
                    getGemEffect.SetActive(true);
                    StageSelectPanel._stageSelectPanel.inputActive();
                    iTween.ScaleTo(clearTargetGem, iTween.Hash("scale", Vector3.one * 0.8386584f, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
                    isBossUnlockEvent = false;
                    isUnlockStart = false;
                }
            }
        }
    }

    /// <summary>
    /// Pops the symbol's parent up from zero scale over one second and switches to the open
    /// material.
    /// </summary>
    public void openEvent()
    {
        openEffect.SetActive(true);
        meshRenderer.transform.parent.localScale = Vector3.zero;
        iTween.ScaleTo(meshRenderer.transform.parent.gameObject, iTween.Hash("scale", Vector3.one, "time", 1.0f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        meshRenderer.material = symbolOpenMaterial;

        if (clearHiyokoObj != null)
        {
            clearHiyokoObj.material = symbolOpenMaterial;
        }
    }
}
