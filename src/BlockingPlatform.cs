/*
 * Enables PairedCollider only while the object is more than Range below its starting height. With
 * Range 1 and a start y of 5, y must drop below 4.
 */
using UnityEngine;

internal class BlockingPlatform : MonoBehaviour
{
    [HideInInspector]
    public Collider2D PairedCollider;

    public float Range = 1;
    private Vector3 _startPosition;

    public void Start()
    {
        _startPosition = transform.position;
    }

    public void Update()
    {
        if (PairedCollider != null)
        {
            PairedCollider.enabled = transform.position.y < _startPosition.y - Range;
        }
    }
}
