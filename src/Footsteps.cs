/*
 * Plays the named footstep sound each time this object moves far enough from the spot where the
 * last step played.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

class Footsteps : MonoBehaviour {

	public float DistanceBetweenFootsteps = 0.15f;
	protected Vector3 LastFootstep = Vector3.zero;
	public string SFXName = "Footsteps";

	public void Update() {
		if(Vector3Utils.SqrDistance(LastFootstep, transform.position) > DistanceBetweenFootsteps) {
			LastFootstep = transform.position;
			MasterAudio.PlaySound3DAndForget(SFXName, transform);
		}
	}
}
