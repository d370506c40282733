// Stand-in for CN Controls' CNJoystick, written from its callers: a stick on the screen that takes
// the touch that begins in its zone and reports it by events until it ends.
using System;
using UnityEngine;

public class CNJoystick : MonoBehaviour
{
    public Vector3 center;
    public float radius = 100f;
    public event Action<Vector3> JoystickMovedEvent;
    public event Action FingerTouchedEvent;
    public event Action FingerLiftedEvent;
    public event Action<Touch> TouchReferenceEvent;
    int fingerId = -1;

    // While held, the drag is sent each frame, scaled by the radius and no longer than 1.
    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector3 drag = (Vector3)touch.position - center;
            if (fingerId == -1 && touch.phase == TouchPhase.Began && drag.magnitude <= radius)
            {
                fingerId = touch.fingerId;
                FingerTouchedEvent?.Invoke();
                TouchReferenceEvent?.Invoke(touch);
            }
            if (touch.fingerId != fingerId)
            {
                continue;
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                fingerId = -1;
                FingerLiftedEvent?.Invoke();
            }
            else
            {
                JoystickMovedEvent?.Invoke(Vector3.ClampMagnitude(drag / radius, 1f));
            }
        }
    }
}
