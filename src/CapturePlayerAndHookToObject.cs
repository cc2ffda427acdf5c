/*
 * Turns off the player's navigation and parents it to this object so the player moves along with
 * it.
 */
using UnityEngine;

class CapturePlayerAndHookToObject : MonoBehaviour {

	public void Capture() {
		GameObject player = LevelSetup.Instance.Player;

		player.GetComponent<PlayerNavMeshController>().enabled = false;
		player.GetComponent<NavMeshAgent>().enabled = false;

		player.transform.parent = this.transform;
	}
}
