/*
 * Once marked firable, this waits for the player to enter a zone. It then triggers an animation,
 * stops the player's navigation and parents the player to a given transform so it rides along.
 * After MovementTime seconds it restores navigation and the previous parent. It fires at most once
 * per component, because _fired is never cleared.
 */
using UnityEngine;

class CapturePlayerAnimateRelease : MonoBehaviour {

	public bool CanBeFired;

	bool _fired;

	public BoxCollider EnterZone;
	
	public float MovementTime;

	public string AnimatorTrigger;
	public Animator Animator;
	public Transform SetTransform;

	Transform _oldParent;

	public bool PlayAudio;

	public void MarkFirable() {
		CanBeFired = true;
	}

	public void Update() {
		if(!CanBeFired) {
			return;
		}
		if(_fired) {
			return;
		}
		GameObject player = LevelSetup.Instance.Player;
		if(EnterZone.bounds.Contains(player.transform.position)) {
			_fired = true;
			Animator.SetTrigger(AnimatorTrigger);
			PlayerNavMeshController navMeshController = player.GetComponent<PlayerNavMeshController>();
			navMeshController.enabled = false;
			player.GetComponent<NavMeshAgent>().enabled = false;

			_oldParent = player.transform.parent;
			player.transform.parent = SetTransform;

			if(PlayAudio) {
				this.audio.Play();
			}

			navMeshController.ClearMarker();

			// Release is scheduled by name and runs MovementTime seconds after the capture.
			Invoke("Release", MovementTime);
		}

	}

	public void Release() {
		GameObject player = LevelSetup.Instance.Player;
		player.GetComponent<PlayerNavMeshController>().enabled = true;

		NavMeshAgent agent = player.GetComponent<NavMeshAgent>();
		agent.enabled = true;
		// Warp places the re-enabled agent where the carried player ended up, rather than at the
		// navmesh position the agent held before it was disabled.
		agent.Warp(player.transform.position);

		player.transform.parent = _oldParent;
	}
}
