/*
 * Runs the character picker, a scrolling NGUI list of SelectCharacterIcon children whose centred
 * entry becomes the selection. Unlock states, the chosen index and a ticket count live in
 * PlayerPrefs. Update tracks the child nearest x = 0 and refreshes labels through
 * setCharacterName, while taps centre a child with UICenterOnChild, which switches itself off when
 * done. Locked characters cost one ticket through the check window and getChara. Tickets come from
 * Google Play in-app billing, whose callbacks billingInit wires up and whose price
 * checkBillingCost polls. Unlocked characters can be shared by saving a screen capture as PNG and
 * passing its path to SocialController.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class CharacterSelect : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy, so it is null whenever no picker
    /// exists.
    /// </summary>
    public static CharacterSelect _characterSelect;
    public Transform childCenterObj;
    public UICenterOnChild childCenter;
    public Transform selectObj;
	public GameObject newIcon;
    public GameObject selectCharaNameObj;
    public UILabel selectCharaName;
    private UILocalize selectCharaNameLocalize;
    public UIGrid grid;
	public UIPanel uiPanel;
    /// <summary>
    /// Grid cell width saved in selectPosReset, before the grid component is destroyed, for later
    /// scroll offsets.
    /// </summary>
    private float charaPosSpanX;
    public Collider[] characterSelectColliderList;
    public GameObject characterCheckWindow;
    public GameObject socialButtonList;
	public UILabel checkCharaName;
    private string deviceLanguage;
    public GameObject ticketCountIcon;
    public UILabel ticketCount;
    public ParticleSystem ticketGetEffect;
    public UILabel ticketPrice;
    public Collider ticketButtonCollider;
    public GameObject buyPiyoTicketWindow;
    public GameObject nothingTicketMessageWindow;
    /// <summary>
    /// Set when the purchase window was opened from the no-ticket prompt, so closing it can resume
    /// the unlock.
    /// </summary>
    private bool isDirectGetChara;
    public GameObject getCharaWindow;
    public GameObject getCharaEffect;
    public Collider charaDataButtonCollider;
    public GameObject specialCharaMessageObj;
    /// <summary>
    /// Set by the inventory callback; ends the polling loop in checkBillingCost.
    /// </summary>
    private bool isBillingCost;
    public int selectCharaIndex = 0;
    /// <summary>
    /// Index of the release-bonus character, which can be granted by checkBonusChara but not bought
    /// with a ticket.
    /// </summary>
    private const int releaseBonusCharaIndex = 50;

    private readonly string billingID_piyoTicket = "YOUR_PRODUCT_ID";
    private readonly string[] billingIDList = {"YOUR_PRODUCT_ID"};
    private string url_app = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";

    //===================================================================================
    void Awake()
    {
        _characterSelect = this;
        deviceLanguage = Application.systemLanguage.ToString();
        // Turns centring off after each spring move so Update's nearest-child scan decides the
        // selection.
        childCenter.onFinished += offChildCenter;
		getCharaEffect.GetComponent<Renderer>().sortingOrder = 20;
		selectCharaNameLocalize = selectCharaName.GetComponent <UILocalize>();
    }

    public void checkBonusChara()
    {
        // The key "chara" + 50 equals the two-digit form chara50 used elsewhere. The bonus is
        // granted only while that character is still locked and the releasebonus flag is 1.
        if (PlayerPrefs.GetInt("chara" + releaseBonusCharaIndex, 0) == 0 && PlayerPrefs.GetInt("releasebonus", 0) == 1)
        {
            string analiticsString = "GET_BONUS_TEFU-TEFU";
            Dictionary<string, object> hashtable = new Dictionary<string, object>();
            hashtable.Add("GET", 1);
            Analytics.CustomEvent(analiticsString, hashtable);

            PlayerPrefs.SetInt("selectCharaIndex", releaseBonusCharaIndex);
            selectPosReset();
            // One ticket is added because getChara spends one, so the grant leaves the ticket
            // count unchanged.
            PlayerPrefs.SetInt("ticketCount", PlayerPrefs.GetInt("ticketCount", 0) + 1);
            // selectCharaIndex here was just set by selectPosReset to the icon's characterIndex.
            childCenterObj.GetChild(selectCharaIndex).GetComponent<SelectCharacterIcon>().selectCheck();
            selectCharaNameObj.SetActive(false);
            characterCheckWindow.SetActive(true);
            getChara();
        }
    }

    void Start()
    {
        selectPosReset();
        checkTicketCount();
        billingInit();
    }

    void billingInit()
    {
        // A successful purchase adds one ticket, and a failed one shows the cancel dialog.
        GoogleIABEventListener.googleIABEventListener.queryInventorySucceededAction = queryInventorySucceededAction;
        GoogleIABEventListener.googleIABEventListener.purchaseSucceededAction = plusTicketCount;
        GoogleIABEventListener.googleIABEventListener.purchaseFailedAction = cancelBuyEvent;
    }

    void queryInventorySucceededAction(string prise)
    {
        ticketPrice.text = prise;
        isBillingCost = true;
        ticketButtonCollider.enabled = true;
    }

    void productListReceivedAction(string price)
    {
    }

    void purchaseSuccessfulAction()
    {
        plusTicketCount();
    }

    /// <summary>
    /// Polls the store price until queryInventorySucceededAction fires, waiting 0.5 s for the first
    /// five tries, then 1 s for five more, then 5 s. It never ends by itself, so
    /// closeBuyPiyoTicketWindow and OnDestroy stop it.
    /// </summary>
    IEnumerator checkBillingCost()
    {
        ticketPrice.text = Localization.Get("PiyoTicketCostLoading");
        ticketButtonCollider.enabled = false;
        isBillingCost = false;
        int count = 0;

        while (!isBillingCost)
        {
            if (count < 5)
            {
                yield return new WaitForSeconds(0.5f);
            }else if(count < 10)
            {
                yield return new WaitForSeconds(1);
            }else
            {
                yield return new WaitForSeconds(5);
            }
            GoogleIAB.queryInventory(billingIDList);
            count++;
        }
    }

    void setCharacterName(int index)
    {
        selectCharaIndex = index;
		// Unlock state per character: 0 locked, 1 newly unlocked (shows the new icon), other
		// values unlocked. Character 0 defaults to 2, so it starts unlocked without the icon.
		int _unLockState = PlayerPrefs.GetInt("chara" + selectCharaIndex / 10 + selectCharaIndex % 10, selectCharaIndex == 0 ? 2 : 0);
		if(_unLockState == 0)
		{
			// The bonus character is locked but not buyable, so its data button is disabled and a
			// different prompt is shown.
			if(selectCharaIndex == releaseBonusCharaIndex)
			{
				charaDataButtonCollider.enabled = false;
                selectCharaName.text = Localization.Get("SelectCharacterUnChangeTicket");
            }
            else
            {
				charaDataButtonCollider.enabled = true;
                selectCharaName.text = Localization.Get("SelectCharacterChangeTicket");
            }                
            newIcon.SetActive(false);
		}else
		{
			charaDataButtonCollider.enabled = true;
			checkCharaName.text = Localization.Get("chara_name" + (index));
			selectCharaName.text = Localization.Get("chara_name" + (index));
			if(_unLockState == 1)
			{
				newIcon.SetActive(true);
			}else
			{
				newIcon.SetActive(false);
			}
		}
    }

    public void selectPosReset()
    {
        // Pauses Update's selection scan while the panel is repositioned.
        isReset = false;

        int selectIndex = PlayerPrefs.GetInt("selectCharaIndex", 0);

        selectObj = childCenterObj.GetChild(selectIndex);
        SelectCharacterIcon _selectCharacterIcon = selectObj.GetComponent<SelectCharacterIcon>();
        _selectCharacterIcon.setSelect(true);
        setCharacterName(_selectCharacterIcon.characterIndex);

        charaPosSpanX = grid.cellWidth;
        Destroy(grid);

        // Scrolls so the chosen cell sits mid-view, e.g. view width 720, cell width 160, index 2
        // gives 360 - 160*2.5 = -40. The clip offset is set to the negated value so the clipping
        // stays over the same area.
        float posX = uiPanel.GetViewSize().x / 2 - charaPosSpanX * (selectIndex + 0.5f);
        uiPanel.transform.localPosition = new Vector3(posX, 0, 0);
        uiPanel.clipOffset = new Vector2(-posX, 0);
        isReset = true;
    }

    //===================================================================================
    //===================================================================================
    public bool isReset = false;
    void Update()
    {
        if (isReset)
        {
			Transform _tmpTransform = selectObj;
			// Starting bound of 100: a child counts only if its world x is closer than 100 to
			// zero.
			float _distance = 100;
			
			foreach(Transform _tmp in childCenterObj)
			{
				Vector3 _tmpPos = _tmp.position;
				float _tmpDis = Mathf.Abs(_tmpPos.x);
				if(_tmpDis < _distance)
				{
					_distance = _tmpDis;
					_tmpTransform = _tmp;
				}
			}

			// Only a change of nearest child updates the selection and labels, so they are not
			// refreshed every frame.
			if(_tmpTransform != selectObj)
			{
				selectObj = _tmpTransform;
				SelectCharacterIcon _selectCharacterIcon = selectObj.GetComponent<SelectCharacterIcon>();
				_selectCharacterIcon.setSelect(true);
				setCharacterName(_selectCharacterIcon.characterIndex);
			}
        }
    }

    public void tapCharaMove(Transform tapCharaObj)
    {
        // Re-enables centring with a fixed spring; offChildCenter turns it off again when the move
        // finishes.
        childCenter.springStrength = 25;
        childCenter.enabled = true;
        childCenter.CenterOn(tapCharaObj);
    }

    public void offChildCenter()
    {
        childCenter.enabled = false;
    }

    public void checkSelectCharacterEvent()
    {
        bool isCharaCheck = true;
        specialCharaMessageObj.SetActive(false);
		// Locked with no tickets: only the no-ticket prompt opens, and the check window is
		// skipped. Locked with tickets: the purchase-confirm window opens. Unlocked: the share
		// buttons are shown instead.
		if(PlayerPrefs.GetInt("chara" + selectCharaIndex / 10 + selectCharaIndex % 10, selectCharaIndex == 0 ? 2 : 0) == 0)
		{
            socialButtonList.SetActive(false);
            if (PlayerPrefs.GetInt("ticketCount", 0) == 0)
            {
                isCharaCheck = false;
                openNothingTicketMessageWindow();
            }else
            {
                openGetCharaWindow();
            }            
        }
		else
		{
            socialButtonList.SetActive(true);
            ticketCountIcon.SetActive(false);
		}

        if (isCharaCheck)
        {
            // Selection colliders stay off while the check window is open; endCheckEvent and the
            // no-ticket "No" button turn them back on.
            foreach (Collider _tmpCol in characterSelectColliderList)
            {
                _tmpCol.enabled = false;
            }
            childCenterObj.GetChild(selectCharaIndex).GetComponent<SelectCharacterIcon>().selectCheck();

            selectCharaNameObj.SetActive(false);
            characterCheckWindow.SetActive(true);
        }
        Sound.playSE("Sounds/SE_GetChick");
    }

    public void endCheckEvent()
    {
        foreach (Collider _tmpCol in characterSelectColliderList)
        {
            _tmpCol.enabled = true;
        }
        SelectCharacterIcon _tmpChara = childCenterObj.GetChild(selectCharaIndex).GetComponent<SelectCharacterIcon>();
        _tmpChara.endCheck();

        selectCharaNameObj.SetActive(true);
        characterCheckWindow.SetActive(false);
        ticketCountIcon.SetActive(true);
        getCharaEffect.SetActive(false);
    }
    
    public void checkTicketCount()
    {
        ticketCount.text = PlayerPrefs.GetInt("ticketCount", 0).ToString();
    }
    
    public void openBuyPiyoTicketWindow()
    {
        // Without a network connection, only an error dialog is shown and no price polling starts.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogManager.Instance.ShowSubmitDialog(Localization.Get("NetWorkError"), delegate (bool cancell) { });
            return;
        }
        // Started by name so StopCoroutine with the same name can stop it.
        StartCoroutine("checkBillingCost");
        buyPiyoTicketWindow.SetActive(true);
        Sound.playSE("Sounds/SE_ButtonClick");
    }
    
    public void closeBuyPiyoTicketWindow()
    {
        StopCoroutine("checkBillingCost");
        buyPiyoTicketWindow.SetActive(false);
        Sound.playSE("Sounds/SE_ButtonClick");
        // After a purchase opened from the no-ticket prompt, the unlock check runs again once a
        // ticket exists.
        if(isDirectGetChara && PlayerPrefs.GetInt("ticketCount", 0) != 0)
        {
            checkSelectCharacterEvent();
        }
        isDirectGetChara = false;
    }
    
    public void buyTicketButtonEvent()
    {
        // Buys the first product ID; the result arrives through the callbacks set in billingInit.
        GoogleIAB.purchaseProduct(billingIDList[0]);
    }

    public void cancelBuyEvent()
    {
        DialogManager.Instance.ShowSubmitDialog(Localization.Get("PiyoticketBuyCancelMessage"), delegate (bool cancell) { });
    }

    public void debugPlusTicketCount()
    {
        string analiticsString = "BUY_GACHA_TICKET";
        Dictionary<string, object> hashtable = new Dictionary<string, object>();
        hashtable.Add("BUY", 1);
        Analytics.CustomEvent(analiticsString, hashtable);
        // Adds 50 tickets at once and logs the same analytics event as a real purchase.
        int tmpCount = PlayerPrefs.GetInt("ticketCount", 0) + 50;//2015/12/11 デバッグ用
        PlayerPrefs.SetInt("ticketCount", tmpCount);
		checkTicketCount();
		ticketCount.transform.localScale = Vector3.zero;
        iTween.ScaleTo(ticketCount.gameObject, iTween.Hash("scale", new Vector3(0.65f, 1, 1),
                                                         "time", 0.6f,
                                                         "islocal", true,
                                                         "easetype", iTween.EaseType.easeOutElastic));
        ticketGetEffect.Play();
    }

    public void plusTicketCount()
    {
        string analiticsString = "BUY_GACHA_TICKET";
        Dictionary<string, object> hashtable = new Dictionary<string, object>();
        hashtable.Add("BUY", 1);
        Analytics.CustomEvent(analiticsString, hashtable);
        int tmpCount = PlayerPrefs.GetInt("ticketCount", 0) + 1;
        PlayerPrefs.SetInt("ticketCount", tmpCount);
        checkTicketCount();
		// The counter is shrunk to zero and springs back to its normal (0.65, 1, 1) scale as
		// purchase feedback.
		ticketCount.transform.localScale = Vector3.zero;
        iTween.ScaleTo(ticketCount.gameObject, iTween.Hash("scale", new Vector3(0.65f, 1, 1),
                                                            "time", 0.6f,
                                                            "islocal", true,
                                                            "easetype", iTween.EaseType.easeOutElastic));
        ticketGetEffect.Play();
        DialogManager.Instance.ShowSubmitDialog(Localization.Get("PiyoticketBuyMessage"), delegate (bool cancell) { });
        Sound.playSE("Sounds/SE_GetStrongItem");
    }

    public void consumTicketCount()
    {
        // Removes one ticket and never lets the count go below zero.
        int tmpCount = PlayerPrefs.GetInt("ticketCount", 0) - 1;
        if (tmpCount < 0) tmpCount = 0;
        PlayerPrefs.SetInt("ticketCount", tmpCount);
        checkTicketCount();
        Sound.playSE("Sounds/SE_ItemGet");
    }

    public void openNothingTicketMessageWindow()
    {
        nothingTicketMessageWindow.SetActive(true);
        Sound.playSE("Sounds/SE_Chick");
    }

    public void nothingTicketMessageYesButtonEvent()
    {
        isDirectGetChara = true;
        openBuyPiyoTicketWindow();
        nothingTicketMessageWindow.SetActive(false);
        Sound.playSE("Sounds/SE_ButtonClick");
    }

    public void nothingTicketMessageNoButtonEvent()
    {
        nothingTicketMessageWindow.SetActive(false);
        StageSelectPanel._stageSelectPanel.inputUnlock();
        foreach (Collider _tmpCol in characterSelectColliderList)
        {
            _tmpCol.enabled = true;
        }
        Sound.playSE("Sounds/SE_ButtonClick");
    }

    public void openGetCharaWindow()
    {
        getCharaEffect.SetActive(false);
        getCharaWindow.SetActive(true);
        Sound.playSE("Sounds/SE_ButtonClick");
    }

    public void closeGetCharaWindow()
    {
        getCharaWindow.SetActive(false);
        endCheckEvent();
        Sound.playSE("Sounds/SE_ButtonClick");
    }

    public void getChara()
    {
        // Marks the character as state 1 (new) and saves it as the selected one. It then spends a
        // ticket, keeping the count at zero or above.
        PlayerPrefs.SetInt("chara" + selectCharaIndex / 10 + selectCharaIndex % 10, 1);
        PlayerPrefs.SetInt("selectCharaIndex", selectCharaIndex);
        unLockChara();
        getCharaEffect.SetActive(true);
        getCharaWindow.SetActive(false);
        int tmpCount = PlayerPrefs.GetInt("ticketCount", 0) - 1;
        if (tmpCount < 0) tmpCount = 0;
        PlayerPrefs.SetInt("ticketCount", tmpCount);
        checkTicketCount();
        if (selectCharaIndex == releaseBonusCharaIndex)
        {
            specialCharaMessageObj.SetActive(true);
        }
        else
        {
            specialCharaMessageObj.SetActive(false);
        }
        Sound.playSE("Sounds/SE_GetStrongItem");
    }

    public void unLockChara()
    {
        // Works on selectObj, the currently centred icon, and then refreshes the labels for
        // selectCharaIndex.
        SelectCharacterIcon _tmpChara = selectObj.GetComponent<SelectCharacterIcon>();
        _tmpChara.openCheck();
        _tmpChara.selectCheck();
        setCharacterName(selectCharaIndex);
    }

    public void gachaGetCharaEvent(bool isNewChara, int characterIndex)
    {
        // characterIndex is used both as the child position and as the scroll offset, the same way
        // selectPosReset places the list.
        selectObj = childCenterObj.GetChild(characterIndex);
        SelectCharacterIcon _tmpIcon = selectObj.GetComponent<SelectCharacterIcon>();
        _tmpIcon.setSelect(isNewChara);
        setCharacterName(_tmpIcon.characterIndex);
        float posX = uiPanel.GetViewSize().x / 2 - charaPosSpanX * (characterIndex + 0.5f);
        uiPanel.transform.localPosition = new Vector3(posX, 0, 0);
        uiPanel.clipOffset = new Vector2(-posX, 0);
        childCenterObj.GetChild(selectCharaIndex).GetComponent<SelectCharacterIcon>().selectCheck();
        unLockChara();
    }

    //===================================================================================
    //===================================================================================
    public void socialCapture(int socialType)
    {
        StartCoroutine("socialSnap", socialType);
    }
    
    IEnumerator socialSnap(int socialType)
    {
        // Waits for the end of the frame so ReadPixels reads the finished frame.
        yield return new WaitForEndOfFrame();

        int width = 600;
        int height = 600;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Reads a 600x600 block centred on the screen, with its lower edge 20 pixels below the
        // centred position.
        tex.ReadPixels(new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2 - 20, width, height), 0, 0);

        tex.Apply();
        byte[] pngData = tex.EncodeToPNG();
        // Each read of imagePath deletes the previous capture and stores a new timestamped path,
        // so the share methods read the stored key rather than the property.
        File.WriteAllBytes(imagePath, pngData);
        yield return new WaitForEndOfFrame();
        // Type 0 shares to Twitter and type 1 to Facebook; any other value saves the image without
        // sharing.
        switch (socialType)
        {
            case 0:
                twitter();
                break;
            case 1:
                facebook();
                break;
        }
        Destroy(tex);
        tex = null;
        pngData = null;
        GC.Collect();
    }
    
    void updateImagePath()
    {
        if (PlayerPrefs.GetString("imagePath", "null") != "null")
        {
            File.Delete(PlayerPrefs.GetString("imagePath"));
        }

        DateTime date = DateTime.Now;
        // Every date part after the year is written as two digits, so month 3 becomes 03.
        PlayerPrefs.SetString("imagePath", Application.persistentDataPath + "/image" + date.Year + date.Month / 10 + date.Month % 10 + date.Day / 10 + date.Day % 10 + date.Hour / 10 + date.Hour % 10 + date.Minute / 10 + date.Minute % 10 + date.Second / 10 + date.Second % 10 + ".png");
    }
    
    string imagePath
    {
        get
        {
            if (PlayerPrefs.GetString("imagePath", "null") != "null" && File.Exists(PlayerPrefs.GetString("imagePath")))
            {
                File.Delete(PlayerPrefs.GetString("imagePath"));
            }
            
            DateTime date = DateTime.Now;
            PlayerPrefs.SetString("imagePath", Application.persistentDataPath + "/image" + date.Year + date.Month / 10 + date.Month % 10 + date.Day / 10 + date.Day % 10 + date.Hour / 10 + date.Hour % 10 + date.Minute / 10 + date.Minute % 10 + date.Second / 10 + date.Second % 10 + ".png");
            
            return PlayerPrefs.GetString("imagePath");
        }
    }
    
    string msg
    {
        get
        {
            // The share text is the localized prefix, the selected character's label text, then
            // the localized suffix.
            return Localization.Get("SocialGetMessage1") + selectCharaName.text + Localization.Get("SocialGetMessage2");
        }
    }
    
    //===================================================================================
    public void twitterButtonEvent()
    {
        // The icon is set to its snapshot pose before the capture coroutine starts.
        selectObj.GetComponent<SelectCharacterIcon>().snapAngle();
        socialCapture(0);
    }
    
    void twitter()
    {
        SocialController.Share(msg + "\n" + url_app + Localization.Get("SocialHashTag"), string.Empty, PlayerPrefs.GetString("imagePath"), SocialController.TWITTER);
    }
    
    //===================================================================================
    public void facebookButtonEvent()
    {
        selectObj.GetComponent<SelectCharacterIcon>().snapAngle();
        socialCapture(1);
    }
    
    void facebook()
    {
        SocialController.Share(msg + "\n" + url_app + Localization.Get("SocialHashTag"), string.Empty, PlayerPrefs.GetString("imagePath"), SocialController.FACEBOOK);
    }

    void OnDestroy()
    {
        // Stops the polling loop and releases the static handle so it does not outlive this
        // object.
        StopCoroutine("checkBillingCost");
        if (_characterSelect != null)
        {
            _characterSelect = null;
        }
    }
}
