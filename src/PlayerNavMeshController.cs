/*
 * Click-to-move control for the player through a NavMeshAgent. On left mouse release, it raycasts
 * against the Walkable and BlockClick layers. Only a Walkable hit sets the destination and spawns
 * a marker rotated to face the direction of travel. Update also plays footstep sounds and removes
 * the marker near arrival. LockPlayer suspends all of Update for a time, while the checkpoint
 * methods save and restore position and rotation.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class PlayerNavMeshController : MonoBehaviour, ICheckpoint
{
    public GameObject MarkerMoveObject;
    private GameObject _markerMove;
    private NavMeshAgent _agent;
    public float LockUntil;

    public Animator Animator;

    public float DistanceBetweenFootsteps = 0.15f;
    protected Vector3 LastFootstep = Vector3.zero;

    private void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        // Ignore raycast
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }

    public CheckpointSaveData OnCheckpoint()
    {
        return new CheckpointSaveData()
        {
            Position = transform.position,
            Rotation = transform.rotation
        };
    }

    public void LoadCheckpoint(CheckpointSaveData csd)
    {
        StopAllCoroutines();

        _agent.Stop();
        _agent.ResetPath();
        _agent.Warp(csd.Position);

        transform.position = csd.Position;
        transform.rotation = csd.Rotation;
        // Calling Start again re-fetches the agent and reapplies the layer after the restore.
        Start();

    }

    public float Priority { get { return 0; } }

    public void ClearMarker()
    {
        if (_markerMove != null)
            Destroy(_markerMove);
    }

    public void WarpPlayer(Vector3 position)
    {
        StopAllCoroutines();

        _agent.Stop();
        _agent.ResetPath();
        _agent.Warp(position);
    }

    public void LockPlayer(float time)
    {
        if (_markerMove != null)
            Destroy(_markerMove);
        _agent.Stop();
        _agent.ResetPath();
        // Update returns early until Time.time passes LockUntil, which blocks both clicks and
        // footsteps. LockRelease sets it to 0 to end the lock at once.
        LockUntil = Time.time + time;
    }

    public void LockRelease()
    {
        LockUntil = 0;
    }

    void Update()
    {
        if (LockUntil > Time.time)
            return;

        var walkSpeed = _agent.velocity.sqrMagnitude;
        // Both tests use squared values. A DistanceBetweenFootsteps of 0.15 therefore means about
        // 0.39 units of travel, and the 0.1 speed threshold means about 0.32 units per second.
        if (walkSpeed > 0.1f && Vector3Utils.SqrDistance(LastFootstep, transform.position) > DistanceBetweenFootsteps)
        {
            LastFootstep = transform.position;
            MasterAudio.PlaySound3DAndForget("Footsteps", transform);
        }

        // The marker is removed only once the path is computed, finite and complete, and under 1
        // unit remains.
        if (!_agent.pathPending && !float.IsInfinity(_agent.remainingDistance))
            if (_agent.pathStatus == NavMeshPathStatus.PathComplete)
                if (_agent.remainingDistance < 1.0f)
                    if(_markerMove)
                        Destroy(_markerMove);


        RaycastHit hit;
        if (Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 999, LayerMask.GetMask("Walkable", "BlockClick")))
        {
            // BlockClick colliders are in the mask so they can absorb a click. A hit on them ends
            // Update without moving the player.
            if (hit.collider.gameObject.layer != LayerMask.NameToLayer("Walkable"))
                return;
            _agent.SetDestination(hit.point);

            if (_markerMove)
                Destroy(_markerMove);

            var q = Quaternion.FromToRotation(Vector3.forward, (transform.position - hit.point).normalized);
            var eul = q.eulerAngles;
            // The direction from the hit back to the player, turned 180 degrees around y, points
            // the flat marker from the player toward the target.
            var targetRot = Quaternion.Euler(0, eul.y + 180, 0);
            _markerMove = Instantiate(MarkerMoveObject, hit.point, targetRot) as GameObject;
        }
    }
}
