/// <summary>
/// The player's money and shared helpers.
/// </summary>
public static class Constants
{
    public static int currentCash;
    public static int currentCoin;

    // Brings an angle into 0..360.
    public static float WrapAngle(float angle)
    {
        angle %= 360f;
        return angle < 0 ? angle + 360f : angle;
    }
}
