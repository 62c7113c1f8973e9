// Stand-in for NGUI's UISlider: keeps its value; nothing is drawn or dragged.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value;
}
