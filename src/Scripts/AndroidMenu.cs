using UnityEngine;

/// <summary>
/// Survives scene loads. Every Escape (Android back) press opens the localized exit dialog.
/// </summary>
public class AndroidMenu : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    
    // Update is called once per frame
    void Update ()
    {
        //戻るキーならば
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //ダイアログを表示
            AndroidPlugin.openMenu(Localization.Get("Exit"));
            return;
        }
    }
}
