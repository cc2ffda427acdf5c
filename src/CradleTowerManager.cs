/*
 * Drives the platform-alignment puzzle. Awake gathers every CradleTowerPlatform in the scene and
 * disables them. MovePlatformsIntoPosition raises each one to TargetY in a staggered sequence and
 * enables each platform 3.5 s after its tween starts. Update waits until every platform reports
 * InPosition. It then disables itself and the platforms, turns off the Stopper obstacle, plays the
 * completion sound and fades all playlists to silence over 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

class CradleTowerManager : MonoBehaviour
{
    public float TargetY = 2.051f;
    private CradleTowerPlatform[] _platforms;
    public NavMeshObstacle Stopper;

    public string CompleteSound;

    public void Awake()
    {
        _platforms = FindObjectsOfType<CradleTowerPlatform>();

        foreach (var platform in _platforms)
            platform.enabled = false;
    }

    /// <summary>
    /// All() on an empty platform array is true, so with no platforms the completion runs on the
    /// first Update.
    /// </summary>
    public void Update()
    {
        // Once all platforms are aligned, the manager switches itself off so the sound and fade
        // play only once.
        if (_platforms.All(p => p.InPosition))
        {
            enabled = false;
            foreach (var platform in _platforms)
                platform.enabled = false;
            Stopper.enabled = false;
            MasterAudio.PlaySound(CompleteSound);
            int crossFadeTime = 3;
            MasterAudio.FadeAllPlaylistsToVolume(0, crossFadeTime);
        }
    }

    private bool _started;
    public void MovePlatformsIntoPosition()
    {
        if (_started)
            return;
        // Later calls return here, so the raise sequence can only start once.
        _started = true;

        StartCoroutine(MovePlatformsRoutine());
    }

    IEnumerator StartPlatform(CradleTowerPlatform platform)
    {
        yield return new WaitForSeconds(3.5f);
        platform.enabled = true;
    }

    IEnumerator MovePlatformsRoutine()
    {
        foreach (var platform in _platforms)
        {
            Vector3 pos = platform.gameObject.transform.position;
            pos.y = TargetY;
            iTween.MoveTo(platform.gameObject, pos, 3f);

            MasterAudio.PlaySound3DAtTransform("MoveToPosition", platform.transform);

            StartCoroutine(StartPlatform(platform));
            // Each platform starts 0.5 s after the previous one. With three platforms, tweens
            // begin at 0, 0.5 and 1.0 s, and the platforms are enabled at 3.5, 4.0 and 4.5 s.
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(3.5f);
    }

}
