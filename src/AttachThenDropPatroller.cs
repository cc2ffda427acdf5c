/*
 * Moves a NavMeshAgent to carry AttachThenDropTarget objects, one at a time, to each target's
 * Destination, then sends it to HomePosition. Start caches components, works out the carrying
 * speed and launches RearrangeRoutine. That routine claims the nearest untaken target through its
 * shared Taken flag, walks to it, parents it under NodeToAttachTo, walks slowly to the drop point
 * and leaves it there as a navigation obstacle. LoadCheckpoint stops the routine and reruns Start
 * for a fresh pass.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class AttachThenDropPatroller : MonoBehaviour, ICheckpoint
{

    /// <summary>
    /// Carrying speed override. Zero or less keeps the derived speed set in Start.
    /// </summary>
    public float SlowSpeed = -1;
    public Transform HomePosition;

    protected AttachThenDropTarget[] Targets;
    protected NavMeshAgent _agent;
    protected Animator _animator;
    public Transform NodeToAttachTo;
    private float _normalSpeed;
    private float _slowSpeed;
    public GameObject FlashlightObject;

    public string DropSound;
    public float PickupTime;

    private AttachThenDropTarget _equippedTarget;

    public float Priority
    {
        get { return 1; }
    }

    public void Start()
    {
        Targets = FindObjectsOfType<AttachThenDropTarget>();
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();
        _normalSpeed = _agent.speed;
        // Default carrying speed. An agent speed of 7 gives 2 while a target is held.
        _slowSpeed = _agent.speed/3.5f;
        if (SlowSpeed > 0)
        {
            _slowSpeed = SlowSpeed;
        }
        StartCoroutine(RearrangeRoutine());
    }

    public IEnumerator RearrangeRoutine()
    {
        // OrderBy is deferred, so each Any and First below sorts again by distance from the
        // patroller's current position, not its starting one.
        var targets = Targets.OrderBy(v => Vector3.Distance(v.transform.position, transform.position));

        while (targets.Any(t => !t.Taken))
        {
            var target = targets.First(t => !t.Taken);

            // Set before the first yield, so other patrollers looking for a target skip this one.
            target.Taken = true;
            _equippedTarget = target;

            var destPos = target.Destination.position;
            var destRot = target.Destination.rotation;
            
            _agent.SetDestination(target.transform.position);

            while (Vector3.Distance(transform.position, target.transform.position) > target.ProximityMinimum)
            {
                yield return null;
            }
            _agent.Stop();

            // After parenting, the world rotation is reapplied as a local rotation, so the carried
            // object's orientation becomes relative to NodeToAttachTo.
            var absRot = target.transform.rotation;

            var obstacleT = target.GetComponent<NavMeshObstacle>();

            if (obstacleT != null)
            {
                obstacleT.enabled = false;
            }

            target.transform.parent = NodeToAttachTo;
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = absRot;

            yield return new WaitForSeconds(PickupTime);

            _animator.SetBool("IsPickup", true);

            if (FlashlightObject != null)
            {
                FlashlightObject.SetActive(false);
            }

            _agent.speed = _slowSpeed;
            _agent.SetDestination(destPos);

            while (Vector3.Distance(transform.position, destPos) > 0.5f)
            {
                yield return null;
            }

            target.transform.parent = null;
            target.transform.position = destPos;
            target.transform.rotation = destRot;

            // A target with no obstacle gets a carving one on its first drop, so the agents then
            // path around the placed object.
            if (obstacleT == null)
            {
                var obstacle = target.gameObject.AddComponent<NavMeshObstacle>();
                obstacle.carving = true;
            }
            else
            {
                obstacleT.enabled = true;
            }

            if (!String.IsNullOrEmpty(DropSound))
            {
                MasterAudio.PlaySound3DAndForget(DropSound, transform);
            }

            if (FlashlightObject != null)
            {
                FlashlightObject.SetActive(true);
            }

            // Departure!
            _animator.SetBool("IsPickup", false);
            _agent.speed = _normalSpeed;
            yield return null;
        }

        _agent.SetDestination(HomePosition.transform.position);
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
        _agent.Warp(csd.Position);
        transform.position = csd.Position;
        transform.rotation = csd.Rotation;
        // Resetting the speed before Start matters: Start reads _normalSpeed from the agent, so a
        // patroller saved while carrying would otherwise keep the slow speed as its normal one.
        _agent.speed = _normalSpeed;
        _animator.SetBool("IsPickup", false);
        // Rescans targets and restarts the routine. Taken flags restored by the target checkpoints
        // decide which targets are still left.
        Start();
    }
}
