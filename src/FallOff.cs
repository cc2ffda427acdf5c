/*
 * Each frame, re-reads the collider's bounds and ends the game with a fall death when the player
 * is inside them and not invincible.
 */
using UnityEngine;

internal class FallOff : MonoBehaviour 
{
    public Bounds Bounds;

    public void Start()
    {
        Bounds = collider.bounds;
    }

    public void Update()
    {
        Bounds = collider.bounds;
        if (Bounds.Contains(LevelSetup.Instance.Player.transform.position) && !LevelSetup.Instance.Invincible)
        {
            LevelSetup.Instance.GameOver(LevelSetup.DeathMethod.Fall);
        }
    }
}
