/*
 * Starts an Animator state at a normalized time offset so that copies do not animate in sync. With
 * Random set, the offset is picked from steps of 2/RandomLength.
 */
using UnityEngine;

class OffsetAnimation : MonoBehaviour 
{
    public float Seconds;
    public string AnimStateName;
    public bool Random;
    public float RandomLength;

    public void Awake()
    {
        // Example with RandomLength 4: a roll of 3.1 gives round(1.55) = 2, and 2/2 gives 1.0. The
        // possible offsets are 0, 0.5 and 1.0.
        if (Random)
            Seconds = Mathf.Round(UnityEngine.Random.Range(0.0f, RandomLength)*0.5f) / (RandomLength/2);
        GetComponent<Animator>().Play(AnimStateName, 0, Seconds);
    }
}
