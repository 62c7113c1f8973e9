// Stand-in for NGUI's UILocalize: the UILabel on its object shows Localization.Get(key).
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    bool isStarted;

    void Start()
    {
        isStarted = true;
        OnLocalize();
    }

    void OnEnable()
    {
        if (isStarted) OnLocalize();
    }

    // Also called by Localization when the language changes.
    internal void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
