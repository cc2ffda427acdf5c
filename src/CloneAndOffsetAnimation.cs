/*
 * On Awake, spawns CloneCount copies of Source and starts each one's named animation at a
 * staggered normalized time. The copies therefore play out of phase.
 */
using UnityEngine;

class CloneAndOffsetAnimation : MonoBehaviour
{
    public int CloneCount;
    public GameObject Source;
    public string AnimStateName;

    public void Awake()
    {
        for (int i = 0; i < CloneCount; i++)
        {
            GameObject pClone = Instantiate(Source) as GameObject;
            // The start time is i / CloneCount, so 4 clones start at 0, 0.25, 0.5 and 0.75. Source
            // must carry an Animator.
            pClone.GetComponent<Animator>().Play(AnimStateName, 0, (float)i / CloneCount);
        }
    }
}
