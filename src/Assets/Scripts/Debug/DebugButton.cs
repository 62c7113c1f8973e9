/*
 * Debug shortcut that writes stage values into PlayerPrefs for the area in the static areaIndex
 * and the one after it, then reloads scene 0.
 */
using UnityEngine;
using System.Collections;

public class DebugButton : MonoBehaviour
{
    public static int areaIndex = 0;

    // Use this for initialization
    void Start()
    {
	
	}

    // Update is called once per frame
    void Update()
    {
	
	}

    public void areaOpen()
    {
        for (int i = 0; i < 10; i++)
        {
            // Keys are "stage_" plus the two-digit area, a dash and the two-digit stage. For
            // example, area 3 gives stage_03-00 through stage_03-09.
            PlayerPrefs.SetInt("stage_" + (areaIndex / 10) + (areaIndex % 10) + "-" + (i / 10) + (i % 10), 4);
        }

        PlayerPrefs.SetInt("stage_" + (areaIndex / 10) + (areaIndex % 10) + "-15", 3);
        // Clamps the next area to at most 4. Area 4 therefore writes into itself a second time,
        // and its -15 entry ends as 2.
        int num = areaIndex + 1 < 5 ? areaIndex + 1 : 4;

        for (int i = 0; i < 10; i++)
        {
            PlayerPrefs.SetInt("stage_" + (num / 10) + (num % 10) + "-" + (i / 10) + (i % 10), 4);
        }

        PlayerPrefs.SetInt("stage_" + (num / 10) + (num % 10) + "-15", 2);

        Application.LoadLevel(0);
    }

    IEnumerator stageInit()
    {
        yield return new WaitForSeconds(0.6f);
    }
}
