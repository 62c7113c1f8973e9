// Stand-in for NGUI's UIScrollView: marks the panel that UIDragScrollView drags.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
