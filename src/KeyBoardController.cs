/*
 * Maps keyboard input to tank commands each frame: Space fires with a camera shake, A and D turn
 * the turret while held, and the arrow keys drive the hull.
 */
using UnityEngine;

public class KeyBoardController : MonoBehaviour
{

    public TankController Tank;
    void Update()
    {


        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraEffects>().fireShakeCamera();
            Tank.fireRocket();
        }
        if (Input.GetKey(KeyCode.A))
        {
            Tank.turnTurretLeft(1f);
        }
        if (Input.GetKey(KeyCode.D))
        {

            Tank.turnTurretRight(1f);
        }



        // Idling runs before the held-key checks, so releasing Up while Right is still held idles
        // and then calls moveRight in the same frame.
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            Tank.setIdle();
        }
        // front axis
        if (Input.GetKey(KeyCode.UpArrow))
        {
            Tank.moveForward();

        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            Tank.moveBackward();
        }



        // final tank axis
        if (Input.GetKey(KeyCode.RightArrow))
        {

            Tank.moveRight();
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Tank.moveLeft();

        }
    }

}
