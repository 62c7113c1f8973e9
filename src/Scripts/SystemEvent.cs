/*
 * Static helpers for an Android player: an activity spinner, tablet and density queries made
 * through Java calls on the current activity, OS version parsing, mapping world points onto UI and
 * raycasts, two-step scene loading, timing, and listing files under the app's external files
 * directory. Scene loading shares ao and nextSceneName: sceneLoadStart begins a load that is held
 * before activation, getLoadPar and getReady poll it, and goScene lets the scene activate and
 * drops the handle. The methods that call com.unity3d.player.UnityPlayer only work on an Android
 * device.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SystemEvent : MonoBehaviour
{
    private static string nextSceneName;
    /// <summary>
    /// The load started by sceneLoadStart; null before any load and again once goScene has released
    /// it.
    /// </summary>
    private static AsyncOperation ao;
    private static bool isLoading = false;
    /// <summary>
    /// Holds the start time after startProcessingTime and the elapsed seconds after
    /// endProcessingTime.
    /// </summary>
    private static float checkTime;
    /// <summary>
    /// Filled on the first getDirectoryPath call and reused afterwards.
    /// </summary>
    private static string persistentDataPath;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //通信中を示すインジケーター
    public static IEnumerator startIndicator()
    {
        // Must be run as a coroutine; with a pause of 0 the wait loop ends at once, so the
        // coroutine finishes right after the spinner starts, and stopIndicator hides it.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.InversedSmall);
        Handheld.StartActivityIndicator();

        yield return WaitForSecondsIgnoreTimeScale(0);
    }

    public static void stopIndicator()
    {
        Handheld.StopActivityIndicator();
    }

    /// <summary>
    /// Waits on real time rather than scaled time, so it still ends while Time.timeScale is 0,
    /// yielding one frame per check.
    /// </summary>
    private static IEnumerator WaitForSecondsIgnoreTimeScale(float pauseTime)
    {
        float pauseFinishTime = Time.realtimeSinceStartup + pauseTime;
        while (Time.realtimeSinceStartup < pauseFinishTime)
            yield return 0;
    }

    //ios 固有のOSバージョン取得 -1だとAndroid
    public static float GetiOSVersion()
    {
        // OSがAndroidだった場合、固定で-1を返す
        return -1;

    }

    /// <summary>
    /// Counts the device as a tablet when its screen size class is XLARGE and its density is one of
    /// five listed constants, or when it has TV density at any size. Example: XLARGE at
    /// DENSITY_HIGH gives true, while a smaller layout at DENSITY_HIGH gives false. AdController
    /// uses the result to pick the tablet banner.
    /// </summary>
    public static bool checkAndroidTabletDevice()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources");
        int screenLayout = resources.Call<AndroidJavaObject>("getConfiguration").Get<int>("screenLayout");

        // スクリーンレイアウトを取得する
        AndroidJavaClass configurationClass = new AndroidJavaClass("android.content.res.Configuration");
        int SCREENLAYOUT_SIZE_MASK = configurationClass.GetStatic<int>("SCREENLAYOUT_SIZE_MASK");
        int SCREENLAYOUT_SIZE_XLARGE = configurationClass.GetStatic<int>("SCREENLAYOUT_SIZE_XLARGE");
        // Masking keeps only the size bits of screenLayout before the comparison with XLARGE.
        bool bXLarge = (screenLayout & SCREENLAYOUT_SIZE_MASK) == SCREENLAYOUT_SIZE_XLARGE;



        // 解像度密度を取得
        int screenDensity = resources.Call<AndroidJavaObject>("getDisplayMetrics").Get<int>("densityDpi");
        AndroidJavaClass displaymetricsClass = new AndroidJavaClass("android.util.DisplayMetrics");
        int DENSITY_DEFAULT = displaymetricsClass.GetStatic<int>("DENSITY_DEFAULT");
        int DENSITY_HIGH = displaymetricsClass.GetStatic<int>("DENSITY_HIGH");
        int DENSITY_MEDIUM = displaymetricsClass.GetStatic<int>("DENSITY_MEDIUM");
        int DENSITY_TV;

        // Below major version 4 a fixed 213 is used instead of reading DENSITY_TV;
        // getAndroidOSVersion throws if the OS string has no number where it expects one.
        if (getAndroidOSVersion() < 4)
        {
            DENSITY_TV = 213;
        }
        else
        {
            DENSITY_TV = displaymetricsClass.GetStatic<int>("DENSITY_TV");
        }

        int DENSITY_XHIGH = displaymetricsClass.GetStatic<int>("DENSITY_XHIGH");

        // スクリーンレイアウトに応じて判定を行う
        if (bXLarge)
        {
            // On an XLARGE layout any density outside these five constants gives false.
            if (screenDensity == DENSITY_DEFAULT ||
                screenDensity == DENSITY_HIGH ||
                screenDensity == DENSITY_MEDIUM ||
                screenDensity == DENSITY_TV ||
                screenDensity == DENSITY_XHIGH)
            {
                return true;
            }
        }
        else
        {
            // Smaller layouts count as tablets only at TV density.
            if (screenDensity == DENSITY_TV)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the densityDpi reported by the current display metrics.
    /// </summary>
    public static int getAndroidScreenDPI()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources");

        // 解像度密度を取得
        int screenDensity = resources.Call<AndroidJavaObject>("getDisplayMetrics").Get<int>("densityDpi");
        AndroidJavaClass displaymetricsClass = new AndroidJavaClass("android.util.DisplayMetrics");
        int DENSITY_DEFAULT = displaymetricsClass.GetStatic<int>("DENSITY_DEFAULT");
        int DENSITY_HIGH = displaymetricsClass.GetStatic<int>("DENSITY_HIGH");
        int DENSITY_MEDIUM = displaymetricsClass.GetStatic<int>("DENSITY_MEDIUM");
        int DENSITY_TV;

        if (getAndroidOSVersion() < 4)
        {
            DENSITY_TV = 213;
        }
        else
        {
            DENSITY_TV = displaymetricsClass.GetStatic<int>("DENSITY_TV");
        }

        int DENSITY_XHIGH = displaymetricsClass.GetStatic<int>("DENSITY_XHIGH");

        return screenDensity;
    }

    public static float getAndroidScreenPX()
    {
      
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources");

        // 解像度密度を取得
        int screenDensity = resources.Call<AndroidJavaObject>("getDisplayMetrics").Get<int>("densityDpi");
        AndroidJavaClass displaymetricsClass = new AndroidJavaClass("android.util.DisplayMetrics");
        int DENSITY_DEFAULT = displaymetricsClass.GetStatic<int>("DENSITY_DEFAULT");
        int DENSITY_HIGH = displaymetricsClass.GetStatic<int>("DENSITY_HIGH");
        int DENSITY_MEDIUM = displaymetricsClass.GetStatic<int>("DENSITY_MEDIUM");
        int DENSITY_TV;

        if (getAndroidOSVersion() < 4)
        {
            DENSITY_TV = 213;
        }
        else
        {
            DENSITY_TV = displaymetricsClass.GetStatic<int>("DENSITY_TV");
        }

        int DENSITY_XHIGH = displaymetricsClass.GetStatic<int>("DENSITY_XHIGH");

        // Gives the scale factor relative to the baseline density, e.g. 480 dpi over
        // DENSITY_DEFAULT 160 gives 3.0.
        return (float)screenDensity / DENSITY_DEFAULT;
    }

    //Android OSバージョン取得
    public static int getAndroidOSVersion()
    {
        // Keeps the text before the first '.' or '/', splits it on spaces and parses the last
        // word; for "Android OS 4.4.2 / API-19" this gives "Android OS 4" and then 4. int.Parse
        // throws if that word is not a number.
        string aString = SystemInfo.operatingSystem;

        aString = aString.Split('.', '/')[0].Trim();
        string[] plforms = aString.Split(' ');

        aString = plforms[plforms.Length - 1];
        return int.Parse(aString);
    }

    //UIへの反映（拡大対応）
    public static Vector2 worldToScreenUIPoint(Transform worldTarget, Camera worldCam, Transform screenUI, Camera uiCam)
    {
        // Projects the world point to screen pixels with worldCam, back into world space with
        // uiCam, then into screenUI's local space; the z component is lost in the conversion to
        // Vector2.
        return screenUI.InverseTransformPoint(uiCam.ScreenToWorldPoint(worldCam.WorldToScreenPoint(worldTarget.position)));
    }

    //UIへの反映（拡大対応）+座標パディング
    public static Vector2 worldToScreenUIPoint(Transform worldTarget, Camera worldCam, Transform screenUI, Camera uiCam, Vector3 posPading)
    {
        // The offset is added in world space before projection, so it moves the point before the
        // camera mapping is applied.
        return screenUI.InverseTransformPoint(uiCam.ScreenToWorldPoint(worldCam.WorldToScreenPoint(worldTarget.position + posPading)));
    }

    //ワールドカメラの座標系からレイキャストへ投げれる用にVector3に格納しなおす
    public static Vector3 screenToWorldPoint(Camera worldCam, Vector2 touchPos, bool isOrthographic)
    {
        Vector3 inputScreenPos = touchPos;

        // For orthographic use the camera's pixel height is added to y, e.g. touch (100, 50) on a
        // 960-pixel-high rect becomes (100, 1010) before conversion.
        if (isOrthographic)
        {
            Rect r = worldCam.pixelRect;
            float inputPosY = r.height;

            //読み込んだワールド座標のY（下から上へ）をスクリーン座標（上から下）に変換。
            inputScreenPos += Vector3.up * inputPosY;
        }

        //ワールド座標からスクリーン座標に変換
        Vector3 retWorldPos = worldCam.ScreenToWorldPoint(inputScreenPos);
        // z is set to 0 so the result lies on the z = 0 plane.
        retWorldPos = new Vector3(retWorldPos.x, retWorldPos.y, 0);

        return retWorldPos;
    }

    //スクリーン上をタッチ（レイキャストを参照したマウスイベントを返す）
    public static GameObject rayCastScreenToRay(Camera worldCam, Vector2 inputPos, float distance)
    {
        //ワールドカメラのレイを作る
        Ray ray = worldCam.ScreenPointToRay(inputPos);

        //オブジェクトで遮蔽情報を取得
        RaycastHit hit = new RaycastHit();
        // Returns the object of the first 3D collider hit within distance, or null when nothing is
        // hit.
        if (Physics.Raycast(ray, out hit, distance))
        {
            return hit.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    //ワールド上からワールド上（レイキャストを参照したマウスイベントを返す）
    public static GameObject rayCastWorldPosToRay(Vector3 rayPos, Vector3 rayVector, float distance)
    {
        //オブジェクトで遮蔽情報を取得
        RaycastHit hit = new RaycastHit();
        // Same as above, but the ray starts at a world position along rayVector instead of coming
        // from a camera.
        if (Physics.Raycast(rayPos, rayVector, out hit, distance))
        {
            return hit.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    //シーン遷移
    public static void sceneLoadStart(string sceneName, bool isAdd)
    {
        // The earlier handle is dropped first, so only the newest load is tracked.
        ao = null;

        nextSceneName = sceneName;
        if (isAdd == true)
        {
            ao = Application.LoadLevelAdditiveAsync(nextSceneName);
        }
        else
        {
            ao = Application.LoadLevelAsync(nextSceneName);
        }

        ao.priority = 0;
        // With activation held, the scene does not switch, progress stops at 0.9 and isDone stays
        // false until goScene sets this to true.
        ao.allowSceneActivation = false;
        isLoading = true;
    }

    //シーン切替準備OK
    public static bool getReady()
    {
        if (ao != null)
        {
            // True once a load has started and the scene can be loaded by the player; it does not
            // look at load progress.
            return Application.CanStreamedLevelBeLoaded(nextSceneName);
        }
        return false;
    }

    public static bool goScene()
    {
        if (ao != null)
        {
            if (Application.CanStreamedLevelBeLoaded(nextSceneName))
            {
                // Activation is allowed and the handle dropped, so afterwards getReady,
                // getComplete and getLoadPar report false or 0 until the next sceneLoadStart.
                ao.allowSceneActivation = true;
                isLoading = false;
                ao = null;

                //リソースを開放
                Resources.UnloadUnusedAssets();
                return Application.CanStreamedLevelBeLoaded(nextSceneName);
            }
        }
        return false;
    }

    //シーン遷移の進捗を求める
    public static float getLoadPar()
    {
        if (ao != null)
        {
            Debug.Log(ao.progress);
            // Returned as a percentage: progress 0.45 gives 45, and a held load peaks at 90.
            return ao.progress * 100;
        }
        else
        {
            Debug.Log("ao:null");
            return 0;
        }
    }

    // シーンの読み込みが完了したか
    public static bool getComplete()
    {
        if (ao != null)
        {
            return ao.isDone;
        }
        return false;
    }

    //重要：処理にかかった時間測定の開始 
    public static void startProcessingTime()
    {
        checkTime = Time.realtimeSinceStartup;
    }

    //処理かかった時間測定の終了 
    public static void endProcessingTime(string procesName)
    {
        // After this, checkTime holds the elapsed seconds, e.g. a start at 12.5 and an end at 13.0
        // gives 0.5.
        checkTime = Time.realtimeSinceStartup - checkTime;
    }

    // パス名からファイル名リスト取得 Get list of file names in the folder
    public static string[] getPersistentDataPathList()
    {
        // An empty folder name means the root directory, and an empty extension means no filter.
        return SystemEvent.getPersistentDataPathList(string.Empty, string.Empty);
    }

    // パス名からファイル名リスト取得 Get list of file names in the folder
    public static string[] getPersistentDataPathList(string folderName)
    {
        return SystemEvent.getPersistentDataPathList(folderName, string.Empty);
    }

    // パス名からファイル名リスト取得 Get list of file names in the folder
    public static string[] getPersistentDataPathList(string folderName, string extensionName)
    {
        // With a folder name the path ends in a slash; Directory.GetFiles throws if the folder is
        // missing, so isDirectoryExists with isCreate can be called first.
        string folderPath = SystemEvent.getDirectoryPath(folderName);

        string[] pathList;

        // An extension such as ".mp3" becomes the pattern "*.mp3".
        if (extensionName != string.Empty)
        {
            //確認したい拡張子をpatternで指定する際は先頭に*をつけ、先頭に.をつけて拡張し子を入力してください
            //Androidだと目的の“.mp3”以外の拡張子が返ってくることがあるので、させない
            pathList = System.IO.Directory.GetFiles(folderPath, "*" + extensionName);
        }
        else
        {
            pathList = System.IO.Directory.GetFiles(folderPath, "*.*");
        }

        return pathList;
    }

    //パス名からファイル名リスト取得
    public static string[] getDataPathFileNameList(string[] pathList)
    {
        // Drops the directory and extension and trims each entry, e.g. ".../bgm/song.mp3" gives
        // "song"; the order of pathList is kept.
        string[] fileNameList = new string[pathList.Length];
        for (int i = 0; i < pathList.Length; ++i)
        {
            fileNameList[i] = Path.GetFileNameWithoutExtension(pathList[i]).Trim();
        }

        return fileNameList;
    }

    //PersistentDataPathまでのパスを取得
    public static string getDirectoryPath(string directoryName)
    {
        // Resolved once through getExternalFilesDir(null) and getCanonicalPath on the current
        // activity; the using blocks release each Java reference.
        if (persistentDataPath == null)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    //取得した現在の端末の状態に合ったpath(file://ではない)
                    using (AndroidJavaObject path = obj_Activity.Call<AndroidJavaObject>("getExternalFilesDir", null))
                    {
                        //getCanonicalPathで、true pathを取得しています。
                        persistentDataPath = path.Call<string>("getCanonicalPath");
                    }
                }
            }
        }

        string retPath;
        //指定ディレクトリがない場合は、PersistentDataPathのみ返す
        if(directoryName == string.Empty)
        {
            // The root itself has no trailing slash, while a named folder such as "music" gives
            // root + "/music/".
            retPath = persistentDataPath;
        }
        else
        {
            retPath = persistentDataPath + "/" + directoryName + "/";
        }

        return retPath;
    }

    //存在チェック
    public static bool isDirectoryExists(string directoryPath, bool isCreate)
    {
        // Returns whether the directory existed before the call, so it is false even when isCreate
        // has just created it.
        bool isGet = System.IO.Directory.Exists(directoryPath);
        if (!isGet && isCreate)
        {
            System.IO.Directory.CreateDirectory(directoryPath);
        }

        return isGet;
    }

    //Fileが存在するか判定
    public static bool isFileExixts(string filePath)
    {
        return File.Exists(filePath);
    }

    //FileInfoを取得
    public static FileInfo getFile(string filePath)
    {
        return new System.IO.FileInfo(filePath);
    }
    
}
