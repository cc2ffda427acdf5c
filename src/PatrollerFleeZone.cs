/*
 * Every frame, each EnemyPatroller found at Start that stands inside FleeZone gets PauseMovement
 * with AnimationTime and FleeToTransform's position, and crossfades into AnimationState.
 * Patrollers created after Start are not in the list.
 */
using UnityEngine;

internal class PatrollerFleeZone : MonoBehaviour 
{
    public BoxCollider FleeZone;
    public Transform FleeToTransform;

    public string AnimationState;
    public float AnimationTime;
    public EnemyPatroller[] Patrollers;

    public void Start()
    {
        Patrollers = FindObjectsOfType<EnemyPatroller>();
    }

    public void Update()
    {
        foreach (var patroller in Patrollers)
        {
            if (FleeZone.bounds.Contains(patroller.transform.position))
            {
                patroller.PauseMovement(AnimationTime, FleeToTransform.position);
                patroller.GetComponent<Animator>().CrossFade(AnimationState, 0.2f);
            }
        }
    }
}
