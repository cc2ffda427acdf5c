/*
 * A fuse-style countdown. A spark object travels along the polyline through OriginPoints over
 * Timer seconds. When time runs out, it plays the explosion sound, triggers game over and
 * deactivates itself. Start measures segment lengths and the total path length, and StartTimer
 * shows the spark and arms the countdown. Update turns elapsed time into a distance along the path
 * and walks the segments to place the spark. LateUpdate hands the point positions to the line
 * once.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

class CradleTowerGunpowderLine : MonoBehaviour
{
    public LineTrail Line;

    public Transform[] OriginPoints;
    protected float Distance;
    /// <summary>
    /// Entry i is the length from point i to point i+1. The array has one slot per point but there
    /// is one fewer segment, so its last entry stays zero.
    /// </summary>
    protected float[] OriginDistances;

    public float Timer = 120;

    public float StartTime;
    public bool Running;
    protected int NodesAvailable;
    protected int NodesPassed;

    public GameObject Spurt;

    public string ExplosionSFX;

    public void Start()
    {
        StartTime = Time.time;

        OriginDistances = new float[OriginPoints.Length];
        NodesAvailable = OriginPoints.Length;
        // Example: points at x = 0, 4 and 10 give OriginDistances {4, 6, 0} and Distance 10.
        for (var i = 0; i < OriginPoints.Length; i++)
        {
            if (i > 0)
            {
                var distance = Vector3Utils.Distance(OriginPoints[i-1].transform.position, OriginPoints[i].transform.position);
                OriginDistances[i-1] = distance;
                Distance += distance;
            }
        }            

        Spurt.SetActive(false);
    }

    public void StartTimer()
    {
        StartTime = Time.time;
        Spurt.SetActive(true);
        Running = true;
    }

    private bool _init;
    public void LateUpdate()
    {
        if (_init)
            return;
        // The flag limits this to the first LateUpdate, so the line points are set once rather
        // than every frame.
        _init = true;
        Line.SetPoints(OriginPoints.Select(t => t.position).ToArray());
    }

    public void Update()
    {
        if (!Running)
            return;

        // This fires 0.1 s before Timer fully elapses. Deactivating the object stops further
        // Updates, so the sound and game over happen once.
        if (Time.time - StartTime > Timer - 0.1f)
        {
            MasterAudio.PlaySound(ExplosionSFX);
            LevelSetup.Instance.GameOver(LevelSetup.DeathMethod.Hit);
            gameObject.SetActive(false);
        }
        else
        {
            var percent = (Time.time - StartTime) / Timer;
            var distanceIn = Distance * percent;

            var distanceToSub = distanceIn;
            // Worked example using the points above at half time: distanceIn is 5. Segment 0
            // (length 4) is too short, which leaves 1. That is 1/6 of the way along segment 1,
            // from x=4 toward x=10, so the spark sits at x=5.
            for (var i = 0; i < (OriginDistances.Length - 1); i++)
            {
                var distanceBetween = OriginDistances[i];
                if (distanceToSub <= distanceBetween)
                {
                    var percentBetween = distanceToSub / distanceBetween;
                    var posIn = Vector3.Lerp(OriginPoints[i].transform.position, OriginPoints[i + 1].transform.position, percentBetween);
                    Spurt.transform.position = posIn;
                    break;
                }
                distanceToSub -= distanceBetween;
            }
        }
    }

}
