/*
 * At Start this sends its agent toward the walkable ground under the center of the next-level
 * area's box, unless that area turns hints off.
 */
using UnityEngine;

class MothHint : MonoBehaviour {

    public void Start() {
        NextLevelArea area = FindObjectOfType<NextLevelArea>();
        if(area != null && !area.NoHint) {
			Vector3 center = area.transform.GetComponent<BoxCollider>().center + area.transform.position;
			RaycastHit rayHit;
			int walkLayer = LayerMask.GetMask("Walkable");
			// The ray starts 10 units above the center and reaches 10 units below it.
			if(Physics.Raycast(center + new Vector3(0f, 10f, 0f), Vector3.down, out rayHit, 20f, walkLayer)) {
				GetComponent<NavMeshAgent>().SetDestination(rayHit.point);
			}
        }
    }
}
