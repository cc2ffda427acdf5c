/*
 * On Start, waits Wait seconds, then asynchronously loads either the next build index or LevelID.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

class LoadDestinationAsync : MonoBehaviour
{
    public int LevelID;
    public bool NextLevel;
    public float Wait;

    public void Start()
    {
        StartCoroutine(LoadLevelRoutine());
    }

    public IEnumerator LoadLevelRoutine()
    {
        // WaitForSeconds uses scaled time, so at a timeScale of 0 it would never finish.
        if (Time.timeScale == 0)
        {
            Debug.LogWarning("WARNING - Timescale is 0f?");
            Time.timeScale = 1f;
        }

        yield return new WaitForSeconds(Wait);

        if (NextLevel)
        {
            Debug.Log("Loading level " + (Application.loadedLevel + 1));
            yield return Application.LoadLevelAsync(Application.loadedLevel + 1);
        }
        else
        {
            yield return Application.LoadLevelAsync(LevelID);
        }
    }
}
