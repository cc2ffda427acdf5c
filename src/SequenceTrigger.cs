/*
 * Starts a cutscene once, when the player's position enters the collider bounds captured at Start.
 * The coroutine swaps to the cutscene camera, disables camera rails, makes the player invincible,
 * locks and optionally hides them, then plays the sequence. PlaybackFinished is registered as the
 * sequence's callback and undoes these steps.
 */
using System;
using UnityEngine;
using JaltaVan;

class SequenceTrigger : MonoBehaviour
{
	public Bounds Bounds;
	public bool Complete = false;
	public bool HidePlayer = true;
	public USSequencer Sequence;
	public GameObject MainCamera;
	public GameObject CutsceneCamera;

	public void Start()
	{
		Bounds = collider.bounds;
	}

	public void Update()
	{
		if (Complete)
		{
			return;
		}

		if (LevelSetup.Instance == null || LevelSetup.Instance.Player == null)
		{
			return;
		}

		if (Bounds.Contains(LevelSetup.Instance.Player.transform.position))
		{
			// Set before starting, so later frames never trigger the sequence again.
			Complete = true;
			StartCoroutine(StartSequenceRoutine());
		}
	}

	public System.Collections.IEnumerator StartSequenceRoutine()
	{
		if (MainCamera != null && CutsceneCamera != null)
		{
			Debug.Log("Swapping Cameras");
			this.CutsceneCamera.SetActive(true);
			this.MainCamera.SetActive(false);
		}

		CameraRailHook.Disabled = true;
		Debug.Log("Disabling Player Character");
		LevelSetup.Instance.Invincible = true;
		// Lock time is in real seconds: a 10 s sequence at playback rate 2 locks for 5 s.
		LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(Sequence.Duration / Sequence.PlaybackRate);

		if (HidePlayer)
		{
			LevelSetup.Instance.Player.SetActive(false);
		}

		Sequence.PlaybackFinished = PlaybackFinished;

		Debug.Log("Starting sequence playback");
		Sequence.Play();

		yield return null;
	}

	private void PlaybackFinished(USSequencer sequencer)
	{
		if (MainCamera != null && CutsceneCamera != null)
		{
			this.MainCamera.SetActive(true);
			this.CutsceneCamera.SetActive(false);
		}

		CameraRailHook.Disabled = false;
		LevelSetup.Instance.Invincible = false;

		if (HidePlayer)
		{
			LevelSetup.Instance.Player.SetActive(true);
		}
	}
}
