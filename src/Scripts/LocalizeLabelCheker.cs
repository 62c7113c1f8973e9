/*
 * Sets the letter spacing of the UILabel on the same object, using Japanese when
 * Localization.language is "Japanese" and English otherwise, then removes itself so this runs
 * once.
 */
using UnityEngine;

public class LocalizeLabelCheker : MonoBehaviour
{
    public int Japanese;
    public int English;

    // Use this for initialization
    void Start()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            if (Localization.language == "Japanese")
            {
                label.spacingX = Japanese;
            }
            else
            {
                label.spacingX = English;
            }
        }
        Destroy(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
