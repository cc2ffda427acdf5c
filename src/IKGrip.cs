using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IKGrip : MonoBehaviour {
	
	protected Animator animator;
	
	public bool ikActive = false;
	public bool Look = false;
	public Transform rightHandObj = null;
	public AvatarIKGoal Goal;

	private void Start () {
		animator = GetComponent<Animator>();
	}
	
	/// <summary>
	/// Goal picks the limb to pin. With Look set, only the head turns toward rightHandObj, so it
	/// must be assigned.
	/// </summary>
	private void OnAnimatorIK() {
		if(animator) {
			AvatarIKGoal loopGoal = Goal;

			if(ikActive) {
				if(Look) {
					animator.SetLookAtPosition(rightHandObj.transform.position);
					animator.SetLookAtWeight(0.7f);
				}
				else {
					// Weights are set even when rightHandObj is null.
					animator.SetIKPositionWeight(loopGoal,1);
					animator.SetIKRotationWeight(loopGoal,1);
					
					if(rightHandObj != null) {
						animator.SetIKPosition(loopGoal, rightHandObj.position);
						animator.SetIKRotation(loopGoal, rightHandObj.rotation);
					}
				}
			}
			//if the IK is not active, set the position and rotation of the hand and head back to the original position
			else {          
				// Zero weights hand the limb back to the animation.
				animator.SetIKPositionWeight(loopGoal, 0);
				animator.SetIKRotationWeight(loopGoal, 0);
			}
		}
	}
}
