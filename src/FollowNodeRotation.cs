/*
 * Each frame, copies only Target's yaw onto this object, plus YOffset degrees.
 */
using UnityEngine;

class FollowNodeRotation : MonoBehaviour
{
    public Transform Target;
    public float YOffset = 90f;

    public void Update()
    {
        transform.eulerAngles = Vector3.Scale(Target.eulerAngles, Vector3.up) + new Vector3(0, YOffset, 0);
    }
}
