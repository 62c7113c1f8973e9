/*
 * List entry for a saved stage. Its label and callback arguments come from the first four
 * characters of dataName, read as two two-digit numbers.
 */
using UnityEngine;

public class LoadListStageButton : MonoBehaviour
{
    public UILabel numLabel;

    string dataPath;
    string dataName;
    System.Action<string, int, int> tapAction;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(UIScrollView scrollView, System.Action<string, int, int> tapAction, string dataPath, string dataName)
    {
        GetComponent<UIDragScrollView>().scrollView = scrollView;
        this.tapAction = tapAction;

        this.dataPath = dataPath;
        this.dataName = dataName;

        // dataName needs at least four characters. For example, "0312" shows as 03-12.
        numLabel.text = dataName.Substring(0, 2) + "-" + dataName.Substring(2, 2);
    }

    public void loadButtonCheckEvent()
    {
        // The same example calls tapAction(dataPath, 3, 12). Non-digit characters would make
        // int.Parse throw.
        tapAction(dataPath, int.Parse(dataName.Substring(0, 2)), int.Parse(dataName.Substring(2, 2)));
    }
}
