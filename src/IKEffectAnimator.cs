using UnityEngine;

/// <summary>
/// While ikActive, the head looks at lookObj and the right hand is pinned to rightHandObj. Either
/// target can be null.
/// </summary>
[RequireComponent(typeof(Animator))]
public class IKEffectAnimator : MonoBehaviour {

	protected Animator animator;

	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform lookObj = null;

	private void Start () {
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Unity calls this only for Animator layers with IK Pass enabled.
	/// </summary>
	private void OnAnimatorIK() {
		if(animator) {

			if(ikActive) {

				//LookAtObj
				if(lookObj != null) {

					animator.SetLookAtWeight(1);
					animator.SetLookAtPosition(lookObj.position);

				}

				//RightHandObj
				if(rightHandObj != null) {

					animator.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);

				}   
			}
			//if the IK is not active, set the position and rotation of the hand and head back to the original position
			else {          
				// Zero weights hand the hand and head back to the animation.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
				animator.SetLookAtWeight(0f);
			}
		}
	}
}
