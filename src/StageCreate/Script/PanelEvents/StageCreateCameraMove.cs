/*
 * Pans, recentres and zooms the main camera in the stage editor. It relies on NGUI's press, drag
 * and double-click events and reads the first touch. A press records the camera position and the
 * touched point in layoutCam's world space. Each drag moves the camera by how far that point has
 * shifted since the press, clamped to the editor's bounds. A double-click tweens to the last
 * touched point, and the zoom buttons step the orthographic size by one while rescaling the layout
 * frame.
 */
using UnityEngine;

public class StageCreateCameraMove : MonoBehaviour
{
    const float CAM_X_MIN = 5;
    const float CAM_X_MAX = 210;

    /// <summary>
    /// Half of 5.6, so y never drops below 2.8.
    /// </summary>
    const float CAM_Y_MIN = 5.6f / 2;
    const float CAM_Y_MAX = 16;

    Camera mainCam = null;
    Transform mainCamTransform = null;
    public Camera layoutCam;
    Vector2 tmpTouchPos = new Vector2();

    Vector3 camSwipeSpeed = new Vector3();

    Vector3 dragStartCamPos = new Vector3();
    Vector3 dragStartWorldPos = new Vector3();

    public Transform layoutCheckFlame;

    // Use this for initialization
    void Start()
    {
        mainCam = Camera.main;
        mainCamTransform = mainCam.transform;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // Needs at least one active touch, because touches[0] is read directly.
            tmpTouchPos = Input.touches[0].position;
            dragStartCamPos = mainCamTransform.position;
            dragStartWorldPos = SystemEvent.screenToWorldPoint(layoutCam, tmpTouchPos, false);
            // Stops any double-click tween so it doesn't pull the camera during the drag.
            iTween.Stop(mainCam.gameObject);
        }
    }

    void OnDrag(Vector2 delta)
    {
        tmpTouchPos = Input.touches[0].position;
        // Offsets are measured from the press point rather than from the previous frame. For
        // example, a camera pressed at (10,5) with a delta of (-3,1) moves to (7,6).
        Vector3 dragMoveDelta = SystemEvent.screenToWorldPoint(layoutCam, tmpTouchPos, false) - dragStartWorldPos;

        Vector3 newCamPos = dragStartCamPos + dragMoveDelta;

        if (newCamPos.x < CAM_X_MIN)
        {
            newCamPos.x = CAM_X_MIN;
        }
        else if (newCamPos.x > CAM_X_MAX)
        {
            newCamPos.x = CAM_X_MAX;
        }

        if (newCamPos.y < CAM_Y_MIN)
        {
            newCamPos.y = CAM_Y_MIN;
        }
        else if (newCamPos.y > CAM_Y_MAX)
        {
            newCamPos.y = CAM_Y_MAX;
        }

        mainCamTransform.position = newCamPos;
    }

    void OnDoubleClick()
    {
        // Uses the touch position stored by the last press or drag.
        Vector3 moveToWorldPos = SystemEvent.screenToWorldPoint(layoutCam, tmpTouchPos, false);
        // Time is 10 divided by the distance, so farther targets arrive sooner. A distance of 20
        // takes 0.5 s, and a distance of 5 takes 2 s.
        float divideTime = 10f / Vector3.Distance(mainCamTransform.position, moveToWorldPos);
        iTween.MoveTo(mainCam.gameObject, iTween.Hash("position", new Vector3(moveToWorldPos.x, moveToWorldPos.y, mainCamTransform.position.z), "time", divideTime, "easetype", iTween.EaseType.easeOutCubic));
    }

    public void zoomUp()
    {
        // Zooms in by one step while the size is above 3.
        if (mainCam.orthographicSize > 3)
        {
            mainCam.orthographicSize -= 1;
            layoutCheckFlame.localScale = Vector3.one * mainCam.orthographicSize;
        }
    }

    public void zoomOut()
    {
        // Zooms out by one step while the size is below 16, reusing the y maximum as the size
        // limit.
        if (mainCam.orthographicSize < CAM_Y_MAX)
        {
            mainCam.orthographicSize += 1;
            layoutCheckFlame.localScale = Vector3.one * mainCam.orthographicSize;
        }
    }


}
