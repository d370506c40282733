// Stand-in for NGUI's UISlider, not NGUI itself: the slider holds its value, 0..1 when full.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}
