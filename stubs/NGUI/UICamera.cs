// Stand-in for NGUI's UICamera: marks the UI camera; touches reach objects through the host's send command.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The Camera of the first active UICamera, or null.
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = FindObjectOfType<UICamera>();
            return ui != null ? ui.GetComponent<Camera>() : null;
        }
    }
}
