using System.IO;
using UnityEngine;

/// <summary>
/// Shown in place of a level while the game's Android expansion file still has to be downloaded.
/// </summary>
class OBBDownloader : MonoBehaviour
{
    public static OBBDownloader Instance;

    public string ExpansionFile;

    public void Awake()
    {
        Instance = this;
    }

    public static bool CheckIfDownloadNeeded()
    {
        return Application.platform == RuntimePlatform.Android && Instance != null && !File.Exists(Instance.ExpansionFile);
    }
}
