using UnityEngine;

public class AppBilling : MonoBehaviour
{
    string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    // Use this for initialization
    void Start ()
    {
        //起動時初期化
        init();
    }

    //初期化
    void init()
    {
#if TEST_APP
        #else
        //google billing
#if (UNITY_ANDROID && !UNITY_EDITOR)
        GoogleIAB.init(publicKey);
#endif
#endif
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
