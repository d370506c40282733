/*
 * Drives a tank from one on-screen joystick plus a free drag for the turret. The joystick pushes
 * its drag vector and touch state in through events hooked in OnEnable. Update applies tutorial
 * locks, fades the engine sound and idles or moves the hull, then MoveTurret turns the turret from
 * a second finger, or from the mouse in the editor. DragVector is cleared at the end of each
 * Update, so only vectors delivered since the last frame take effect.
 */
using UnityEngine;
using System;

public class SingleJoyStickController : MonoBehaviour
{

    //Number constants
    private const float touchForce = 0.1f;
    private const float touchX = 60f;
    private const float touchY = 50f;
    public CNJoystick joystick;
    /// <summary>
    /// True while the joystick reports a finger down; turret dragging then skips that finger.
    /// </summary>
    private bool isJoystickTouch;
    public TankController Tank;
    public GameObject TankBody;
    const float turretTorque = 15f;
    GameObject turret;
    float turretY;
    float turretX;
    public static Action<float> OnTurnTurretLeft, OnTurnTurretRight;
    Touch joystickFinger;
    Vector3 DragVector;
    float PreviousY;
    float PreviousX;
    float DirectionX, DirectionY;
    Vector3 dragTouchVector = Vector3.zero;
    /// <summary>
    /// fingerId of the touch claimed for turret dragging, or -1 when none is claimed.
    /// </summary>
    int myFingerId = -1;
    CameraEffects _Camera;
    Tank3DSoundManager soundManager;

    void OnFingerLifted()
    {
        isJoystickTouch = false;
    }

    void OnFingerTouched()
    {
        isJoystickTouch = true;
    }

    /// <summary>
    /// Keeps the joystick's current touch. If the turret had claimed that same finger, the claim is
    /// dropped so one finger never drives both.
    /// </summary>
    void OnTouchReference(Touch joyTouch)
    {
        joystickFinger = joyTouch;

        if (myFingerId == joyTouch.fingerId)
        {
            myFingerId = -1;
        }
    }

    void OnEnable()
    {
        if (joystick == null)
        {
            joystick = FindObjectOfType<CNJoystick>();
        }
        if (joystick == null)
        {
            return;
        }
        // Handlers attach only when a joystick is found; OnDisable detaches the same four so
        // re-enabling does not add duplicates.
        joystick.JoystickMovedEvent += OnMove;
        joystick.FingerTouchedEvent += OnFingerTouched;
        joystick.FingerLiftedEvent += OnFingerLifted;
        joystick.TouchReferenceEvent += OnTouchReference;

    }

    void OnDisable()
    {
        if (joystick == null)
        {
            return;
        }
        joystick.JoystickMovedEvent -= OnMove;
        joystick.FingerTouchedEvent -= OnFingerTouched;
        joystick.FingerLiftedEvent -= OnFingerLifted;
        joystick.TouchReferenceEvent -= OnTouchReference;
    }

    void OnMove(Vector3 dragVector)
    {
        DragVector = dragVector;
    }

    void Start()
    {
        _Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraEffects>();
        turret = Tank.TankTurret;
        turretY = turret.transform.rotation.eulerAngles.y;
        turretX = turret.transform.rotation.eulerAngles.x;
        soundManager = FindObjectOfType<Tank3DSoundManager>();
    }
    float lastVal;
    Vector3 lastTouchPosition;
    bool isMouseDown;
    Vector3 touchDelta;
    void Update()
    {
        // Tutorial locks zero parts of the drag: HaltMovement zeroes y and HaltRotation zeroes x.
        // The one-sided locks zero x only when it points the blocked way, so HaltLeftRotation
        // keeps x = 0.4 but zeroes x = -0.4.
        if (Tank3DGamePlayTutorial.HaltMovement)
        {
            DragVector = new Vector3(DragVector.x, 0f, DragVector.z);
        }

        if (Tank3DGamePlayTutorial.HaltRotation)
        {
            DragVector = new Vector3(0f, DragVector.y, DragVector.z);
        }
        if (Tank3DGamePlayTutorial.HaltLeftRotation)
        {
            if (DragVector.x < 0)
            {
                DragVector = new Vector3(0f, DragVector.y, DragVector.z);
            }
        }
        if (Tank3DGamePlayTutorial.HaltRightRotation)
        {
            if (DragVector.x > 0)
            {
                DragVector = new Vector3(0f, DragVector.y, DragVector.z);
            }
        }
        //For sound
        if (lastVal == DragVector.y && lastVal < touchForce && lastVal > -touchForce)
        {
            soundManager.TankMove.volume = Mathf.Lerp(soundManager.TankMove.volume, 0f, Time.deltaTime);
        }
        else
        {
            soundManager.Play(Tank3DSoundManager.Sound.TankMove);

            soundManager.TankMove.volume = Mathf.Lerp(soundManager.TankMove.volume, 1f, Time.deltaTime);

        }
        lastVal = DragVector.y;

        // Drags shorter than 0.1 idle the tank instead of moving it.
        if (DragVector.magnitude < touchForce)
        {
            Tank.setIdle();
        }
        else
        {
            Tank.ControlChanged(DragVector);


            // front axis
            float polarity = 1f;
            // Polarity follows where the turret points relative to the hull: a wrapped local yaw
            // strictly between 90 and 270 gives -1, so 180 gives -1 and 45 gives 1. It decides
            // whether a push of more than 0.3 along y calls translate or moveBackward.
            float turretYRotation = turret.transform.localRotation.eulerAngles.y;
            turretYRotation = Constants.WrapAngle(turretYRotation);
            if (turretYRotation > 90 && turretYRotation < 270)
            {
                polarity = -1;
                Tank.Polarity = -1f;
            }
            else
            {
                polarity = 1;
                Tank.Polarity = 1f;
            }
            if (DragVector.y > 0.3)
            {
                if (polarity > 0)
                {

                    Tank.translate(DragVector);
                }
                else Tank.moveBackward();


            }

            if (DragVector.y < -0.3)
            {
                if (polarity < 0)
                {
                    Tank.translate(DragVector);
                }
                else
                {
                    Tank.moveBackward();
                }
            }
        }



        // MoveTurret runs before DragVector is cleared because its editor branch reads this
        // frame's drag to ignore the mouse while the joystick moves.
        MoveTurret();
        DragVector = Vector3.zero;

    }
    /// <summary>
    /// Builds dragTouchVector from the turret finger's motion and turns the turret from it.
    /// Horizontal moves of one pixel or less leave the vector as it was, so a resting finger keeps
    /// the turret turning the same way. A delta of (3, 5) turns it right and up, while (0.5, 5)
    /// changes nothing.
    /// </summary>
    void MoveTurret()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {

            if (Input.GetMouseButtonDown(0))
            {
                isMouseDown = true;
                lastTouchPosition = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (isMouseDown)
                {
                    isMouseDown = false;
                    dragTouchVector = Vector3.zero;
                }
            }

            if (isMouseDown && !isJoystickTouch && DragVector.magnitude == 0)
            {
                touchDelta = Input.mousePosition - lastTouchPosition;
                if (touchDelta.x > 1 || touchDelta.x < -1)
                {
                    dragTouchVector = touchDelta;
                }

                lastTouchPosition = Input.mousePosition;
            }

        }
        else
        {
            int fingerCount = Input.touchCount;

            if (fingerCount > 0)
            {
                // With no finger claimed, the first touch that has just begun and is not the
                // joystick's finger is claimed, and its position becomes the drag origin.
                if (myFingerId == -1)
                {
                    for (int i = 0; i < fingerCount; i++)
                    {
                        Touch touch = Input.GetTouch(i);

                        if (isJoystickTouch && touch.fingerId == joystickFinger.fingerId)
                        {
                            // skip joystick finger, done already by the joystick
                            continue;
                        }
                        if (touch.phase == TouchPhase.Began)
                        {
                            isMouseDown = true;
                            lastTouchPosition = touch.position;
                            myFingerId = touch.fingerId;
                            break;
                        }

                    }
                }
                else
                {

                    // A claimed finger that ended or was cancelled is released, and the drag is
                    // cleared below.
                    for (int i = 0; i < fingerCount; i++)
                    {

                        Touch touch = Input.GetTouch(i);

                        if (isJoystickTouch && touch.fingerId == joystickFinger.fingerId)
                        {
                            continue;
                        }


                        if (myFingerId == touch.fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
                        {
                            isMouseDown = false;
                            myFingerId = -1;
                            break;
                        }
                    }
                    if (myFingerId != -1)
                    {
                        // FindMyFingerIndex gives -1 when the finger is gone, and GetTouch(-1) would
                        // fail.
                        Vector3 lastPos = Input.GetTouch(FindMyFingerIndex()).position;

                        touchDelta = lastPos - lastTouchPosition;
                        if (touchDelta.x > 1 || touchDelta.x < -1)
                        {
                            dragTouchVector = touchDelta;

                        }
                        lastTouchPosition = lastPos;
                    }
                    else
                    {
                        //drag off
                        dragTouchVector = Vector3.zero;
                    }

                }
            }
            else
            {
                isMouseDown = false;
                myFingerId = -1;

            }
        }
        //touch force reaches some threshold
        if (dragTouchVector.x > 1 || (dragTouchVector.x < -1))
        {
            if (dragTouchVector.x > 0)
            {
                if (!Tank3DGamePlayTutorial.HaltRightRotation)
                {
                    Tank.turnTurretRight(1f);
                }
            }
            else
            {
                if (!Tank3DGamePlayTutorial.HaltLeftRotation)
                {
                    Tank.turnTurretLeft(1f);
                }
            }
        }

        if (dragTouchVector.y > 1 || (dragTouchVector.y < -1))
        {
            if (dragTouchVector.y > 0)
            {
                Tank.turnTurretUp();
            }
            else
            {
                Tank.turnTurretDown();
            }

        }
    }

    /// <summary>
    /// Looks up the claimed fingerId among this frame's touches, since a finger keeps its fingerId
    /// while its index in the touch list can change between frames.
    /// </summary>
    int FindMyFingerIndex()
    {
        int fingerCount = Input.touchCount;

        for (int i = 0; i < fingerCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            if (touch.fingerId == myFingerId)
            {
                return i;
            }
        }

        // if no finger found
        return -1;
    }

}
