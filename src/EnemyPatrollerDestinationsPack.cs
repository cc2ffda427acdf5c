/*
 * Holds a set of patrol destinations and hands them to a patroller through LoadNewPatrol.
 */
using UnityEngine;

internal class EnemyPatrollerDestinationsPack : MonoBehaviour 
{
    public EnemyPatroller.PatrolDestination[] Destinations;

    public void ApplyTo(EnemyPatroller patroller)
    {
        patroller.LoadNewPatrol(Destinations);
    }

}
