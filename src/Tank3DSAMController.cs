using UnityEngine;

/// <summary>
/// A SAM site's controller; its collider sits beside it.
/// </summary>
public class Tank3DSAMController : MonoBehaviour
{
}
