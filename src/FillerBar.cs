using UnityEngine;

/// <summary>
/// The player's health bar: its width on x shows a value against the full value.
/// </summary>
public class FillerBar : MonoBehaviour
{
    public float fullValue = 100f;

    public void updateBar(float value)
    {
        transform.localScale = new Vector3(Mathf.Clamp(value / fullValue, 0f, 1f), transform.localScale.y, transform.localScale.z);
    }
}
