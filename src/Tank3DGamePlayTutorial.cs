using UnityEngine;

/// <summary>
/// The tutorial's flags that block the player's movement and turning, false until it sets them.
/// </summary>
public class Tank3DGamePlayTutorial : MonoBehaviour
{
    public static bool HaltMovement;
    public static bool HaltRotation;
    public static bool HaltLeftRotation;
    public static bool HaltRightRotation;
}
