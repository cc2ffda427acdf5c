/*
 * A clickable switch that invokes Action when the player is within PlayerDistance, optionally
 * turning itself 180 degrees. With RevertsAfterTime, Update invokes UndoAction and turns back once
 * RevertTime has passed. OneTime blocks clicks after the first successful one.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

internal class SwitchGeneric : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent Action;

    public UnityEngine.Events.UnityEvent UndoAction;

    public bool RevertsAfterTime;

    public float RevertTime;

    public bool FlipRotation;

    public bool PlayerWalkTo;

    public bool UseAnimator;
    public string AnimatorProperty;

    public bool OneTime;

    public float PlayerDistance = 2;

    protected bool Fired;
    protected float RevertBackTime;
    private float _nextLineTime;

    public void Update()
    {
        if (RevertsAfterTime && Fired)
        {
            if (Time.time > RevertBackTime)
            {
                // Cleared before UndoAction runs, so the switch accepts clicks again.
                Fired = false;
                if (FlipRotation)
                {
                    transform.eulerAngles += new Vector3(0, 180, 0);
                }

                if (UndoAction != null)
                {
                    UndoAction.Invoke();
                }
            }
        }

    }

    public void OnMouseDown()
    {
        Debug.Log("Clicked on SwitchGeneric");
        // A reverting switch ignores clicks until it has reverted, so each Action gets its undo.
        if ((OneTime || RevertsAfterTime) && Fired)
        {
            return;
        }

        if (Vector3.Distance(LevelSetup.Instance.Player.transform.position, transform.position) > PlayerDistance)
        {
            // When the player is too far, the "get closer" line plays at most once every 30
            // seconds.
            if (_nextLineTime < Time.time)
            {
                _nextLineTime = Time.time + 30;
                MasterAudio.PlaySound("Closer");
                SubtitleManager.SetSubtitle("Willa: I must get closer", 2);
            }

            return;
        }

        LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(.1f);

        // Fired and the revert deadline are set before Action runs. A RevertTime of 3 clicked at
        // time 10 reverts on the first frame after 13.
        Fired = true;
        if (RevertsAfterTime)
        {
            RevertBackTime = Time.time + RevertTime;
        }

        if (Action != null)
        {
            Action.Invoke();
        }

        if (FlipRotation)
        {
            transform.eulerAngles += new Vector3(0, 180, 0);
        }
    }
}
