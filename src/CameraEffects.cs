using UnityEngine;
using System.Collections;

/// <summary>
/// Effects on the main camera: a short shake when the player fires.
/// </summary>
public class CameraEffects : MonoBehaviour
{
    public float shakeTime = 0.3f;
    public float shakeAmount = 0.2f;
    private Vector3 restPosition;

    void Start()
    {
        restPosition = transform.localPosition;
    }

    public void fireShakeCamera()
    {
        StartCoroutine(shake());
    }

    // Moves the camera off its rest position at random each frame, then puts it back.
    IEnumerator shake()
    {
        for (float t = 0; t < shakeTime; t += Time.deltaTime)
        {
            transform.localPosition = restPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
            yield return null;
        }
        transform.localPosition = restPosition;
    }
}
