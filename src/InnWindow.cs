/*
 * A window that guards shine through until the player closes it by standing in CloseCollider,
 * which works only after CanClose is set. While open, it schedules a knock 8 to 60 seconds ahead
 * whenever its flashlight is active, and pulses the flashlight range between 0 and 15.
 */
using UnityEngine;

internal class InnWindow : MonoBehaviour
{
    public BoxCollider CloseCollider;

    public Transform Left;
    public Transform Right;

    public bool Open = true;
    public bool CanClose;
    public EnemyFlashlight Flashlight;
    public float NextTimeNoise = -1;

    public void Update()
    {
        if (CanClose)
        {
            if (CloseCollider.bounds.Contains(LevelSetup.Instance.Player.transform.position))
            {
                Close();
            }
        }

        if (Open)
        {
            if (NextTimeNoise < Time.time && NextTimeNoise > 0)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("Guards Knocking", transform);
                NextTimeNoise = -1;
            }

            // A NextTimeNoise of -1 means no knock is scheduled; the check above plays and clears
            // a due knock first.
            if (NextTimeNoise < 0 && Flashlight.isActiveAndEnabled)
            {
                NextTimeNoise = Random.Range(8f, 60f) + Time.time;
            }

            // The position offset puts windows out of step with each other. PingPong over 10,
            // divided by 10, rises from 0 to 1 and back, and is then smoothed to 0 to 15.
            Flashlight.SetRange(Mathf.SmoothStep(0, 15, Mathf.PingPong(Time.time + transform.position.x + transform.position.z, 10) / 10));
        }
    }

    public void Close()
    {
        if (!Open)
        {
            return;
        }

        Open = false;
        Left.transform.localRotation = Quaternion.identity;
        Right.transform.localRotation = Quaternion.identity;
        Flashlight.gameObject.SetActive(false);
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("Shutter Close", transform); 
    }

}
