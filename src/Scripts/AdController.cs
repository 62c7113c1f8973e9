using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Single scene controller: Awake publishes this instance in the static _AdController and sets up
/// every ad network, so other scripts reach ads through that field.
/// </summary>
public class AdController : MonoBehaviour
{
    public static AdController _AdController;

    private BannerView bannerView; //バナー表示
    private InterstitialAd interstitial; //動画表示

    private Action videoAdPresentEvent;

    string adBannerId = "YOUR_ADMOB_BANNER_UNIT_ID"; //バナー広告
    string adTabBannerId = "YOUR_ADMOB_TABLET_BANNER_UNIT_ID"; //バナー広告（TAB用）

    string adMovieId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID"; //動画広告

    //----------Adcolony-----------
    string adColonyAppId = "YOUR_ADCOLONY_APP_ID";    //アプリID
    string adColonyZoneId00 = "YOUR_ADCOLONY_ZONE_ID_CLEAR";  //ゾーンID_クリア後
    string adColonyZoneId01 = "YOUR_ADCOLONY_ZONE_ID_PAUSE";  //ゾーンID_ポーズ追加
    string adColonyAppVer = "version:1.0,store:google"; //バージョン＆ストア名

    string adUnityAdsId = "YOUR_UNITY_ADS_GAME_ID"; //Google Play Store

    string AdStoreAppTracking_AccessCode = "YOUR_ASAT_ACCESS_CODE"; //AdStoreAppTracking

    // Use this for initialization
    void Awake()
    {
        // Assigned before any setup runs; a second AdController's Awake would replace it.
        _AdController = this;
        
        //広告全初期化
        adInit();

        //AppStore広告初期化
        iAdInit();

        //AdColony 初期化
        adcolonyInit();

        //バナー・動画広告初期化
        bannerInit();
        interstitialInit();

        //AdStoreAppTracking初期化
        AsatPlugin.sandbox = false;//ステージング(sandbox)を有効にしたい場合はtrueを設定
        // sandbox must be assigned before Track, which reads it.
        AsatPlugin.Track();
    }

    // Use this for initialization
    void Start()
    {
        //バナーは隠す
        hideBanner();
    }

    //全初期化
    void adInit()
    {
    }

    //AppStore広告初期化
    void iAdInit()
    {

    }

    //AdColony 初期化
    void adcolonyInit()
    {
        AdColony.OnVideoStarted = onAdcolonyVideoStarted;
        AdColony.OnVideoFinished = onAdcolonyVideoFinished;
        AdColony.OnV4VCResult = onAdcolonyV4VCResult;
        // The three result handlers are hooked up before Configure. Only adColonyZoneId00 is
        // passed here, although playVideoAd_AdcolonyPause also plays adColonyZoneId01.
        AdColony.Configure( adColonyAppVer, adColonyAppId, adColonyZoneId00);
    }

    //Unity Ads 初期化
    void unityAdsInit()
    {
    }

    //バナー広告
    void bannerInit()
    {

        bool isTab = false;
        // The tablet check goes through Android Java calls and picks both the unit ID and the ad
        // size below.
        isTab = SystemEvent.checkAndroidTabletDevice();

        // iPhone5Sの広告サイズは「320x50」、iPadは「728x90」
        bannerView = new BannerView( isTab ? adTabBannerId : adBannerId, isTab ? AdSize.IABBanner : AdSize.Banner, AdPosition.TopLeft);

        // Called when an ad is shown.
        bannerView.AdOpened += HandleBunnerAdOpend;
        // Called when the ad is closed.
        bannerView.AdClosed += HandleBunnerAdClosed;
        
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    //動画広告
    void interstitialInit()
    {

        // Clean up the old ad before loading a new one.
        if (interstitial != null)
        {
            // The old interstitial is destroyed before the field is replaced, because this method
            // runs again after every close.
            interstitial.Destroy();
        }

        // Create an interstitial.
        interstitial = new InterstitialAd(adMovieId);
        
        // Load an interstitial ad
        interstitial.AdLoaded += HandleAdLoaded;
        interstitial.AdFailedToLoad += HandleAdFailedToLoad;
        interstitial.AdOpened += HandleAdOpened;
        interstitial.AdClosing += HandleAdClosing;
        // HandleAdClosed reloads through this method, so each interstitial object is shown at most
        // once.
        interstitial.AdClosed += HandleAdClosed;
        interstitial.AdLeftApplication += HandleAdLeftApplication;

        // Load the interstitial with the request.
        interstitial.LoadAd(createAdRequest());
    }

    // Called when an ad is shown.
    public void HandleBunnerAdOpend(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received!!!");
    }

    // Called when the ad is closed.
    public void HandleBunnerAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received!!!");
    }

    // Called when an ad request has successfully loaded.
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received!!!.");
    }

    // Called when an ad request failed to load.
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message!!!: " + args.Message);
    }

    // Called when the ad is shown.
    public void HandleAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received!!!");
    }

    // Called when the ad is closing.
    public void HandleAdClosing(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosing event received!!!");
    }

    // Called when the ad is closed.
    public void HandleAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received!!!");
        // An interstitial can only be shown once. A new one is created and loaded right after the
        // previous one closes, so the next showMovieAd can find one ready.
        interstitialInit();
    }

    // Called when the ad click caused the user to leave the application.
    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received!!!");
    }

    //リクエスト設定
    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public void showBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    public void hideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Shows only an ad that has already loaded. If it has not loaded, nothing happens and no new
    /// load is started. If destroyMovieAd cleared it, this call only starts a load and shows
    /// nothing.
    /// </summary>
    public void showMovieAd()
    {
        if (interstitial != null)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            else
            {

            }
        }
        else
        {
            interstitialInit();
        }
    }

    public void destroyMovieAd()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            // Setting null makes the next showMovieAd start a new load.
            interstitial = null;
        }
    }

    public bool isVideoAvailable()
    {
        // ゾーンでのビデオ上映が準備できているかどうか
        bool available = false; 
        
        // Reports only the clear zone (00); the pause zone is not checked.
        available = AdColony.IsV4VCAvailable(adColonyZoneId00);

        return available;
    }

    public void playVideoAd_AdcolonyClear()
    {
        playVideoAd_Adcolony(adColonyZoneId00);
    }

    public void playVideoAd_AdcolonyPause()
    {
        playVideoAd_Adcolony(adColonyZoneId01);
    }

    //Adcolony再生
    void playVideoAd_Adcolony(string zoneID)
    {
        // 報酬付き動画再生がゾーン準備完了なら
        if (AdColony.IsV4VCAvailable(zoneID))
        {
            Debug.Log("Play AdColony V4VC Ad");

            AdColony.ShowV4VC(false, zoneID);
        }
    }

    // スキップ可能な広告が再生を開始したら.. Hook these up to the delegate handlers.
    private void onAdcolonyVideoStarted()
    {
        Debug.Log("On Video Started");
    }

    // Here's our OnVideoFinished disposable handler.
    void onAdcolonyVideoFinished(bool ad_was_shown)
    {
        Debug.Log("On Video Finished");
    }

    /// <summary>
    /// Results from both zones land here and share the one callback from setVideoAdPresentEvent.
    /// That callback is invoked without a null check, so it must be set before a successful result
    /// arrives.
    /// </summary>
    void onAdcolonyV4VCResult(bool success, string name, int amount)
    {
        Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
        if (success)
        {
            videoAdPresentEvent();
        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
        }

        // Runs whatever the result and ignores the saved BGM_Volume. Because 1 is above 0,
        // bgmVolumeSet also unmutes the BGM.
        Sound.bgmVolumeSet(1.0f);
    }

    //Unity Ads再生
    public void playVideoAd_UnityAds()
    {
    }

    /// <summary>
    /// Only one callback is held; each call replaces the previous one.
    /// </summary>
    public void setVideoAdPresentEvent(Action action)
    {
        // 動画視聴完了後のコールバック
        this.videoAdPresentEvent = action;
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
