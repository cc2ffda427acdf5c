/*
 * Waits Timer seconds after Start, then loads the scene whose build index is Level.
 */
using UnityEngine;
using System.Collections;

class GoToLevelTimer : MonoBehaviour {
	
	public float Timer;
	public int Level;

	public void Start() {
		StartCoroutine(RunRoutineX());
	}

	IEnumerator RunRoutineX() {
	
		yield return new WaitForSeconds(Timer);

		Application.LoadLevel(Level);

	}

}
