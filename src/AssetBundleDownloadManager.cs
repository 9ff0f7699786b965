using UnityEngine;

/// <summary>
/// GameManager only holds a reference to it; it does nothing yet.
/// </summary>
public class AssetBundleDownloadManager : MonoBehaviour
{
}
