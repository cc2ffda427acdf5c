/*
 * Marks an object that AttachThenDropPatroller can carry. Destination is where it ends up,
 * ProximityMinimum is how close a patroller must come, and Taken is the shared claim flag.
 * Checkpoints store its pose and Taken (as Data1, 1 or 0), and loading also detaches it from any
 * carrier.
 */
using UnityEngine;

internal class AttachThenDropTarget : MonoBehaviour, ICheckpoint
{
    public Transform Destination;
    public float ProximityMinimum = 1.3f;
    public bool Taken;

    private Vector3 _startPos;
    private Quaternion _startRot;

    public CheckpointSaveData OnCheckpoint()
    {
        return new CheckpointSaveData() 
        { 
            Position = transform.position, 
            Rotation = transform.rotation,
            Data1 = Taken ? 1 : 0
        };
    }

    public void LoadCheckpoint(CheckpointSaveData csd)
    {
        Taken = csd.Data1 > 0;
        transform.position = csd.Position;
        transform.rotation = csd.Rotation;
        transform.parent = null;
    }

    public float Priority
    {
        // Higher priority than patrollers, which report 1, so Taken is restored before they pick
        // targets again.
        get { return 100; }
    }
}
