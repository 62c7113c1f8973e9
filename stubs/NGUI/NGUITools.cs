// Stand-in for NGUI's NGUITools: only AddChild.
using UnityEngine;

public static class NGUITools
{
    // Instantiates the prefab under parent with a zero local position, no rotation, unit scale and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
