/*
 * Moves a NavMeshAgent through a looping list of patrol destinations in a single coroutine, and
 * saves and restores its place as a checkpoint participant. Start, which LoadCheckpoint also
 * calls, restarts the coroutine, and LoadNewPatrol swaps in a new list from index 0. PauseMovement
 * and the coroutine share _pause: PauseMovement sends the agent elsewhere, and the coroutine waits
 * out the pause before steering back to its current destination. Checkpoint data holds the agent's
 * pose and CurrentDestination.
 */
using UnityEngine;
using System.Collections;

using DarkTonic.MasterAudio;

class EnemyPatroller : MonoBehaviour, ICheckpoint
{
    /// <summary>
    /// LevelSetup.LoadCheckpoint restores participants in descending Priority, so patrollers
    /// restore after any participant with a positive priority.
    /// </summary>
    public float Priority { get { return 0f; } }

    public PatrolDestination[] Destinations;
    public bool StartOnceOnly = false;

    public bool RespondsToAlarms = true;
    public float AlarmDistance = 50f;
    /// <summary>
    /// The arrival threshold in world units. The move loop keeps running while the agent is farther
    /// than this from the destination.
    /// </summary>
    public float DestinationDistance = 0.2f;

    /// <summary>
    /// This index only grows. It is wrapped with modulo when read: 5 with three destinations
    /// selects entry 2.
    /// </summary>
    public int CurrentDestination;

    public NavMeshAgent Agent;

    public Animator Animator;

    bool _started = false;

    public void Start()
    {
        // After LoadCheckpoint, which has already stopped all coroutines, this early return means
        // the patrol does not restart.
        if (StartOnceOnly && _started)
        {
            return;
        }

        _started = true;

        // Stops any running patrol, so only one coroutine advances CurrentDestination.
        StopAllCoroutines();
        Debug.Log("Starting Patrol via Start");
        StartCoroutine(PatrolEnumator());

        OnCheckpoint();

        foreach (var dest in Destinations)
        {
            if (dest.SoundSubtitle != string.Empty)
            {
                TranslatableText.MarkTranslation(dest.SoundSubtitle);
            }
        }
    }

    /// <summary>
    /// Data1 carries the destination index. LoadCheckpoint reads back the same three fields.
    /// </summary>
    public CheckpointSaveData OnCheckpoint()
    {
        return new CheckpointSaveData
        {
            Position = Agent.transform.position,
            Rotation = Agent.transform.rotation,
            Data1 = CurrentDestination
        };
    }

    public void LoadNewPatrol(PatrolDestination[] destinations)
    {
        Debug.Log("Starting Patrol via LNP");
        StopAllCoroutines();
        Agent.Stop();
        Destinations = destinations;
        CurrentDestination = 0;

        StopAllCoroutines();

        StartCoroutine(PatrolEnumator());
    }

    /// <summary>
    /// Restores the pose and index, clears the old path and warps the agent so its navmesh position
    /// matches the transform. It then calls Start, which rebuilds the patrol from the saved index.
    /// </summary>
    public void LoadCheckpoint(CheckpointSaveData csd)
    {
        StopAllCoroutines();
        Agent.Stop();
        Agent.transform.position = csd.Position;
        Agent.transform.rotation = csd.Rotation;
        CurrentDestination = csd.Data1;

        Agent.ResetPath();
        Agent.Warp(csd.Position);

        Start();
    }

    /// <summary>
    /// The hold time in seconds. PauseMovement sets it, and the coroutine waits it out and then
    /// resets it to 0.
    /// </summary>
    float _pause = 0f;

    /// <summary>
    /// A call made during OnArrivalWait is lost, because the next pass of the patrol loop clears
    /// _pause before it is checked.
    /// </summary>
    public void PauseMovement(float duration, Vector3 position)
    {
        _pause = duration;
        Agent.Stop();

        Debug.Log("Setting path to sighted position");
        Agent.SetDestination(position);
    }

    [System.Serializable]
    public class PatrolDestination
    {
        public Transform Destination;
        /// <summary>
        /// When true, the agent jumps to the destination instead of pathing to it.
        /// </summary>
        public bool WarpToDestination = false;
        public string AnimationStateTrigger;
        public string SoundName;
        public string SoundSubtitle;
        public bool OnlyPlaySoundOnce = false;
        /// <summary>
        /// This is set on the first play and kept across patrol loops because entries are reused.
        /// With OnlyPlaySoundOnce, it blocks every later play.
        /// </summary>
        public bool HasPlayedSound = false;
        public UnityEngine.Events.UnityEvent OnArrival;
        public float OnArrivalWait = 0f;
        /// <summary>
        /// Seconds to wait at the start of each visit before the agent is sent on.
        /// </summary>
        public float WaitBeforeMoving = 3f;
    }

    /// <summary>
    /// When true, the move loop reissues SetDestination every frame once the node is more than one
    /// unit from where it stood when the move began.
    /// </summary>
    public bool NodesCanMove;
    Vector3 NodeLastPos;

    IEnumerator PatrolEnumator()
    {
        PatrolEnumeratorIdx++;

        yield return null;
        yield return null;

        // Each pass handles one destination: wait, move, run arrival actions, then advance.
        while (gameObject != null)
        {
            var nextDestination = Destinations[CurrentDestination % Destinations.Length];

            // Drops any pause requested before this visit, such as during the previous arrival
            // wait.
            _pause = 0f;
            yield return new WaitForSeconds(nextDestination.WaitBeforeMoving);
            if (_pause > 0)
            {
                yield return new WaitForSeconds(_pause);
                _pause = 0f;
            }
            if (nextDestination.WarpToDestination)
            {
                Agent.Warp(nextDestination.Destination.position);
            }
            else
            {
                Agent.SetDestination(nextDestination.Destination.position);
            }
            NodeLastPos = nextDestination.Destination.position;

            // Distance is measured from the agent's transform. After a Warp onto the destination,
            // this loop exits at once.
            while (Vector3.Distance(Agent.transform.position, nextDestination.Destination.position) > DestinationDistance)
            {
                if (_pause > 0)
                {
                    yield return new WaitForSeconds(_pause);
                    _pause = 0f;
                    Debug.Log("Resetting sighted position");
                    Agent.SetDestination(nextDestination.Destination.position);
                }

                if (NodesCanMove && Vector3.Distance(NodeLastPos, nextDestination.Destination.position) > 1f)
                {
                    Agent.SetDestination(nextDestination.Destination.position);
                }

                yield return null;
            }

            Agent.Stop();

            if (nextDestination.OnArrival != null)
            {
                nextDestination.OnArrival.Invoke();
            }

            if (!string.IsNullOrEmpty(nextDestination.AnimationStateTrigger))
            {
                Animator.Play(nextDestination.AnimationStateTrigger);
            }

            if (!string.IsNullOrEmpty(nextDestination.SoundName))
            {
                // Plays if the sound has never played, or if it is not limited to once.
                if (!nextDestination.HasPlayedSound || !nextDestination.OnlyPlaySoundOnce)
                {
                    Debug.Log("Playing sound" + nextDestination.SoundName);
                    nextDestination.HasPlayedSound = true;

                    MasterAudio.PlaySound3DAndForget(nextDestination.SoundName, Agent.transform, true);

                    if (!string.IsNullOrEmpty(nextDestination.SoundSubtitle))
                    {
                        SubtitleManager.SetSubtitle(nextDestination.SoundSubtitle);
                    }
                }
            }

            if (nextDestination.OnArrivalWait > 0)
            {
                yield return new WaitForSeconds(nextDestination.OnArrivalWait);
            }

            // Advances only after the arrival actions and wait. The modulo at the top wraps it.
            CurrentDestination++;

            yield return null;
        }
    }

    protected int PatrolEnumeratorIdx = 0;
}
