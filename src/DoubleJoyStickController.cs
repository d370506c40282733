/*
 * Polls two on-screen joysticks every frame and turns their readings into tank commands: one stick
 * turns the turret, the other drives or idles the hull.
 */
using UnityEngine;

public class DoubleJoyStickController : MonoBehaviour
{
    //Number constants
    private const float touchForce = 20f;
    private const float touchX = 60f;
    private const float touchY = 50f;
    private const float touchForceTurret = 30f;
    private const float touchXTurret = 30f;
    public UMJDemo_Joystick TankControlJoyStick;
    public UMJDemo_Joystick TurretControlJoyStick;
    public TankController Tank;
    void Update()
    {

        // for turret
        if (TurretControlJoyStick.JSK_TouchForce > touchForceTurret)
        {

            // The turret stick needs a force above 30 and a sideways reading beyond ±30 to turn
            // the turret, so small drags near the centre do nothing.
            if (TurretControlJoyStick.JSK_Direction.x > touchXTurret)
            {
                Tank.turnTurretRight(1f);
            }
            else if (TurretControlJoyStick.JSK_Direction.x < -touchXTurret)
            {
                Tank.turnTurretLeft(1f);
            }
        }




        // Below a force of 20 the tank idles and the movement checks are skipped. The turret block
        // runs first, so turret turning still works while the hull idles.
        if (TankControlJoyStick.JSK_TouchForce < touchForce)
        {
            Tank.setIdle();
            return;
        }

        // front axis
        if (TankControlJoyStick.JSK_Direction.y > touchY)
        {
            Tank.moveForward();

        }

        if (TankControlJoyStick.JSK_Direction.y < -touchY)
        {
            Tank.moveBackward();
        }



        // final tank axis
        if (TankControlJoyStick.JSK_Direction.x > touchX)
        {

            Tank.moveRight();
        }
        else if (TankControlJoyStick.JSK_Direction.x < -touchX)
        {
            Tank.moveLeft();

        }
    }

}
