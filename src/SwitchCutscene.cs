/*
 * A clickable switch that plays a USSequencer cutscene when the player is within PlayerDistance.
 * It swaps to the cutscene camera, applies MakeInvincible, and locks and optionally hides the
 * player; PlaybackFinished undoes all of this. OneTime blocks clicks after the first one that
 * passes the distance check.
 */
using System.Collections;
using UnityEngine;
using JaltaVan;
using System.Collections.Generic;

internal class SwitchCutscene : MonoBehaviour
{
    public USSequencer Sequence;
    public GameObject MainCamera;
    public GameObject CutsceneCamera;
    public bool FlipRotation;
    public bool OneTime;
    public bool HidePlayer = true;
    public float PlayerDistance = 2;
    public bool MakeInvincible = true;

    protected bool Fired;

    public void OnMouseDown()
    {
        if (OneTime && Fired)
        {
            return;
        }

        if (Vector3.Distance(LevelSetup.Instance.Player.transform.position, transform.position) > PlayerDistance)
        {
            return;
        }

        // Fired is set even when Sequence is null, so OneTime still applies.
        Fired = true;

        if (Sequence != null)
        {
            StartCoroutine(StartSequenceRoutine());
        }

        if (FlipRotation)
        {
            transform.eulerAngles += new Vector3(0, 180, 0);
        } 

    }

    public IEnumerator StartSequenceRoutine()
    {
        if (MainCamera != null && CutsceneCamera != null)
        {
            Debug.Log("Swapping Cameras");
            CutsceneCamera.SetActive(true);
            MainCamera.SetActive(false);
        }

        Debug.Log("Disabling Player Character");
        LevelSetup.Instance.Invincible = MakeInvincible;

        // The lock lasts the sequence's real-time length; a 10-second sequence at playback rate 2
        // locks the player for 5 seconds.
        LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(Sequence.Duration / Sequence.PlaybackRate);
        
        if (HidePlayer)
        {
            LevelSetup.Instance.Player.SetActive(false);
        }

        // The callback is set before Play, so the camera and player are restored when playback
        // ends.
        Sequence.PlaybackFinished = PlaybackFinished;
        Debug.Log("Starting sequence playback");
        Sequence.Play();
        yield return null;
    }

    void PlaybackFinished(USSequencer sequencer)
    {
        if (MainCamera != null && CutsceneCamera != null)
        {
            MainCamera.SetActive(true);
            CutsceneCamera.SetActive(false);
        }
        LevelSetup.Instance.Invincible = false;

        if (HidePlayer)
        {
            LevelSetup.Instance.Player.SetActive(true);
        }
    }

}
