// Stand-in for the Ultimate Mobile Joystick asset's UMJDemo_Joystick, written from its callers: a
// stick on the screen that reads the touch inside its zone each frame.
using UnityEngine;

public class UMJDemo_Joystick : MonoBehaviour
{
    public Vector3 center;
    public float radius = 100f;
    public Vector3 JSK_Direction;
    public float JSK_TouchForce;

    // The direction is the touch's position less the centre, in pixels; both are zero without a touch.
    void Update()
    {
        JSK_Direction = Vector3.zero;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector3 direction = (Vector3)touch.position - center;
            if (direction.magnitude <= radius && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                JSK_Direction = direction;
            }
        }
        JSK_TouchForce = JSK_Direction.magnitude;
    }
}
