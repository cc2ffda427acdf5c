using UnityEngine;

/// <summary>
/// Marks the level's exit; NoHint keeps the moth from leading there.
/// </summary>
class NextLevelArea : MonoBehaviour
{
    public bool NoHint;
}
