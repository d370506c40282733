using UnityEngine;

/// <summary>
/// Drives a tank: the hull through its Rigidbody, the turret by its local angles, and the rockets it
/// fires from the turret.
/// </summary>
public class TankController : MonoBehaviour
{
    public GameObject TankTurret;
    public GameObject rocketPrefab;
    // -1 while the turret faces backward, so translate drives the other way.
    public float Polarity = 1f;
    public float moveSpeed = 5f;
    public float turnSpeed = 60f;
    public float turretSpeed = 60f;
    public float rocketForce = 50f;

    public void moveForward()
    {
        rigidbody.velocity = transform.forward * moveSpeed;
    }

    public void moveBackward()
    {
        rigidbody.velocity = transform.forward * -moveSpeed;
    }

    public void moveLeft()
    {
        turn(transform, 0f, -1f, turnSpeed);
    }

    public void moveRight()
    {
        turn(transform, 0f, 1f, turnSpeed);
    }

    public void setIdle()
    {
        rigidbody.velocity = Vector3.zero;
    }

    public void translate(Vector3 dragVector)
    {
        rigidbody.velocity = transform.forward * (dragVector.y * Polarity * moveSpeed);
    }

    public void ControlChanged(Vector3 dragVector)
    {
        turn(transform, 0f, dragVector.x, turnSpeed);
    }

    public void turnTurretLeft(float amount)
    {
        turn(TankTurret.transform, 0f, -amount, turretSpeed);
    }

    public void turnTurretRight(float amount)
    {
        turn(TankTurret.transform, 0f, amount, turretSpeed);
    }

    // A negative pitch raises the turret.
    public void turnTurretUp()
    {
        turn(TankTurret.transform, -1f, 0f, turretSpeed);
    }

    public void turnTurretDown()
    {
        turn(TankTurret.transform, 1f, 0f, turretSpeed);
    }

    public void fireRocket()
    {
        Transform launcher = TankTurret.transform;
        GameObject rocket = (GameObject)Instantiate(rocketPrefab, launcher.position, launcher.rotation);
        rocket.rigidbody.AddForce(launcher.forward * rocketForce, ForceMode.Impulse);
        FindObjectOfType<Tank3DSoundManager>().Play(Tank3DSoundManager.Sound.TankFire);
    }

    // Adds pitch and yaw, at speed degrees a second, to a part's local angles.
    void turn(Transform part, float pitch, float yaw, float speed)
    {
        Vector3 angles = part.localRotation.eulerAngles;
        float step = speed * Time.deltaTime;
        part.localRotation = Quaternion.Euler(angles.x + pitch * step, angles.y + yaw * step, angles.z);
    }
}
