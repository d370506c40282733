using UnityEngine;

/// <summary>
/// Marks a rocket.
/// </summary>
public class RocketController : MonoBehaviour
{
}
