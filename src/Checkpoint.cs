/*
 * A trigger volume that reports a checkpoint to LevelSetup.Instance when a collider carrying
 * PlayerNavMeshController enters it. CheckpointSaveData holds a pose plus two numeric fields.
 */
using UnityEngine;

class Checkpoint : MonoBehaviour
{
    public void OnTriggerEnter(Collider c)
    {
        // Only entries by the player controller count; other colliders pass through unnoticed.
        if (c.GetComponent<PlayerNavMeshController>() != null)
        {
            Debug.Log("Checkpoint reached");
            LevelSetup.Instance.ReachCheckpoint();
        }
    }
}

public class CheckpointSaveData
{
    public Vector3 Position;

    public Quaternion Rotation;

    public int Data1;

    public float Data2;
}
