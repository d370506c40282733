using UnityEngine;

/// <summary>
/// A SAM site's cannon.
/// </summary>
public class Tank3DSAMCannon : MonoBehaviour
{
    // Stops the cannon by disabling it.
    public void Deactivate()
    {
        enabled = false;
    }
}
