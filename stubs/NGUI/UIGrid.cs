// Stand-in for NGUI's UIGrid: lays out the active children in one row.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    // Child i (counting active children in child order) goes to x = i * cellWidth, y = 0.
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(i * cellWidth, 0f, child.localPosition.z);
            i++;
        }
    }
}
