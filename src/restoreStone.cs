/*
 * Records the object's starting position and, once it falls below a height of -30, moves it back
 * there and zeroes its 2D velocity.
 */
using UnityEngine;

public class restoreStone : MonoBehaviour
{
		Vector3 pos;
		Vector3 instancePos;
	
		void Start ()
		{
				pos = this.gameObject.transform.position;
		}
		
		// Update is called once per frame
		void Update ()
		{
				instancePos = this.gameObject.transform.position;
				if (instancePos.y < -30) {
						this.gameObject.transform.position = pos;
						// Clearing velocity keeps the stone from carrying its fall speed into the
						// respawn; angular velocity is not reset.
						this.rigidbody2D.velocity = Vector3.zero;
				}
		
		}
}
