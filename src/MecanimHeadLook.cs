using UnityEngine;

/// <summary>
/// Turns the head toward target at every IK pass. Target must be assigned.
/// </summary>
public class MecanimHeadLook : MonoBehaviour {

	private Animator animator;		//Our Animator object
	public Transform target;		//Our object to "look" at.

	void OnAnimatorIK()				//Callback for setting the IK.
	{	
		animator.SetLookAtPosition(target.position);		//Set the look target position.
		animator.SetLookAtWeight(0.9f);						//Set the look at weight.
	}

	void Start () {

		animator = GetComponent<Animator>();			//Get the Animator object.
	}
}
