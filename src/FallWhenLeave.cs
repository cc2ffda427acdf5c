/*
 * A trap that primes when the player steps into its collider bounds, playing a click and briefly
 * locking the player. Once the player leaves, it enables its Animator. Priming happens once; after
 * that, every frame outside the bounds sets the Animator enabled again.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

internal class FallWhenLeave : MonoBehaviour 
{
    public Bounds Bounds;
    private bool _primed = false;

    public void Start()
    {
        Bounds = collider.bounds;
    }

    private void StartAnyway()
    {
        var anim = GetComponent<Animator>();

        if (!anim.enabled)
        {
            anim.enabled = true;
        }
    }

    public void Update()
    {
        Bounds = collider.bounds;

        if (Bounds.Contains(LevelSetup.Instance.Player.transform.position))
        {
            if (!_primed)
            {
                _primed = true;
                MasterAudio.PlaySound3DAndForget("Click", transform);
                LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(.05f);
            }
        }
        else
        {
            if (_primed)
            {
                var anim = GetComponent<Animator>();
                anim.enabled = true;
            }
        }
    }
}
