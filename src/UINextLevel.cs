/*
 * A level-select button. In non-debug player builds with EnforceLevel set, Start disables the
 * button and shows DisableSign when Level exceeds the saved MaxLevel, with levels 1 and 55 exempt.
 * GoToLevel shows the OBB downloader when a download is needed. Otherwise, when leaving scene
 * index 0 or 1, it destroys objects named with Audio or Playlist. It then resets time scale and
 * loads Level.
 */
using UnityEngine;
using UnityEngine.UI;

class UINextLevel : MonoBehaviour
{
    public int Level = 1;
    public bool EnforceLevel;
    public GameObject DisableSign;

    public void Start()
    {
        // Both the editor and debug builds leave dontEnforce false, so every level stays open
        // there.
        bool dontEnforce = !Debug.isDebugBuild;

        if (Application.isEditor)
            dontEnforce = false;

        if (EnforceLevel && dontEnforce)
        {
            var maxLevel = PlayerPrefs.GetInt("MaxLevel", 0);
            if (Level > maxLevel && Level != 1 && Level != 55)
            {
                DisableSign.SetActive(true);
                GetComponent<Button>().interactable = false;
            }
            else if (DisableSign != null)
            {
                DisableSign.SetActive(false);
            }
        }
    }

    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void GoToLevel()
    {
        if (OBBDownloader.CheckIfDownloadNeeded())
        {
            OBBDownloader.Instance.gameObject.SetActive(true);
            return;
        }

        // Destroy old playlist when going from intro to first game level
        if (Application.loadedLevel < 2)
        {
            var ourObjects = FindObjectsOfType<GameObject>();
            foreach (var go in ourObjects)
            {
                if (go.name.Contains("Audio") || go.name.Contains("Playlist"))
                    DestroyImmediate(go);
            }
        }

        // The next scene starts at normal speed even if the time scale was changed, for example
        // paused at 0.
        Time.timeScale = 1;
        Application.LoadLevel(Level);
    }
}
