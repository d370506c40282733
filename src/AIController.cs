using UnityEngine;

/// <summary>
/// An enemy's AI settings, on its child named "AIController": whether it calls for help and below
/// which health, and which batch it belongs to and helps.
/// </summary>
public class AIController : MonoBehaviour
{
    public bool canCallForHelp;
    public float minHealthForHelp;
    public int batchId;
    public bool helperIsDifferentBatch;
    public int batchIdForHelp;
    public bool canGoForHelp;
}
