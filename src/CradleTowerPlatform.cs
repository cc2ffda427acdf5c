/*
 * A sliding platform the player must stop at the right spot. While Moving, Update ping-pongs its z
 * position between MinZ and MaxZ at Speed units per second. StopMoving halts it and checks whether
 * z is within Leeway of TargetZ. If so, it tweens onto TargetZ exactly, marks InPosition and plays
 * the click sound. The manager reads InPosition to detect completion.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

class CradleTowerPlatform : MonoBehaviour
{
    public float Speed = 2;

    public float MinZ;
    public float MaxZ;

    public float TargetZ;
    public float Leeway = 0.5f;

    public bool Moving;
    public bool Direction;
    public bool InPosition;

    public string ClickNoise;

    public void Update()
    {
        var pos = transform.position;

        if (Moving)
        {
            if (Direction)
            {
                var newZ = pos.z + (Speed*Time.deltaTime);
                // The step is clamped to the bound and the direction reverses. Example: Speed 2,
                // deltaTime 0.1, z 9.9 and MaxZ 10 give 10.1, which is clamped to 10, and the next
                // frame moves back down.
                if (newZ > MaxZ)
                {
                    newZ = MaxZ;
                    Direction = !Direction;
                }

                pos.z = newZ;
                transform.position = pos;
            }
            else
            {
                var newZ = pos.z - (Speed*Time.deltaTime);
                if (newZ < MinZ)
                {
                    newZ = MinZ;
                    Direction = !Direction;
                }

                pos.z = newZ;
                transform.position = pos;

            }
        }

    }

    public void ToggleMoving()
    {
        if (Moving)
            StopMoving();
        else
            StartMoving();
    }

    public void StartMoving()
    {
        Moving = true;
        // Restarting clears InPosition, so an aligned platform can be knocked out of position
        // again.
        InPosition = false;
    }

    public void StopMoving()
    {
        if (!Moving)
        {
            return;
        }

        Moving = false;

        var pos = transform.position.z;

        var targetPos = new Vector3(transform.position.x, transform.position.y, TargetZ);


        // Example with TargetZ 3 and Leeway 0.5: stopping at 3.4 snaps to 3. Stopping at 3.6
        // leaves the platform stopped where it is, and it does not count as in position.
        if (Mathf.Abs(pos - TargetZ) < Leeway)
        {
            // Good!
            InPosition = true;
            Moving = false;

            iTween.MoveTo(gameObject, targetPos, 1);

            MasterAudio.PlaySound(ClickNoise);
        }
    }

}
