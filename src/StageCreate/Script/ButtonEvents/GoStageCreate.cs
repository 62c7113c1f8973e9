using UnityEngine;

public class GoStageCreate : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void goStageCreateEvent()
    {
        // Restores normal time in case the game was paused before leaving the scene.
        Time.timeScale = 1;
        SystemEvent.sceneLoadStart("09StageCreate", false);
        SystemEvent.goScene();
    }
}
