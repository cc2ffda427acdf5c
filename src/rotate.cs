using UnityEngine;

public class rotate : MonoBehaviour
{
	
		// Use this for initialization
		void Start ()
		{
				
		}
	
		// Update is called once per frame
		void Update ()
		{
				Vector3 angle = transform.localEulerAngles;
				// Adds 2 degrees per frame, so the spin speed depends on frame rate.
				angle.z += 2;
				transform.localEulerAngles = angle;
		}
}
