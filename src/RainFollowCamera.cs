/*
 * Each frame this keeps the rain at the target's position and heading, and moves the drops
 * horizontally with the target while they keep their own height.
 */
using UnityEngine;

class RainFollowCamera : MonoBehaviour {

	public Transform Target;
	public Transform Rain;
	public Transform Drops;

	public void Update() {
		Rain.transform.position = Target.transform.position;

		Vector3 eul = Rain.eulerAngles;
		eul.y = Target.eulerAngles.y;
		Rain.eulerAngles = eul;

		Vector3 pos = Target.transform.position;
		pos.y = Drops.transform.position.y;

		Drops.transform.position = pos;
	}
}
