/*
 * Each frame, copies this object's x and z into PairedCollider's x and y, and the root's yaw into
 * its z rotation, unless DontUpdate is set. ToggleOn and ToggleOff switch the collider on and off.
 */
using UnityEngine;

internal class MovingPlatform : MonoBehaviour
{
    public Collider2D PairedCollider;
    public bool DontUpdate;

    public void Update()
    {
        if (PairedCollider != null && ! DontUpdate)
        {
            PairedCollider.transform.position = new Vector3(transform.position.x, transform.position.z);
            PairedCollider.transform.eulerAngles = new Vector3(0, 0, transform.root.eulerAngles.y);
        }
    }

    public void ToggleOn()
    {
        PairedCollider.enabled = true;
    }

    public void ToggleOff()
    {
        PairedCollider.enabled = false;
    }
}
