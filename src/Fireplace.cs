/*
 * A fireplace in a suit-matching puzzle whose slot display cycles through the Rotations textures
 * until it is clicked. The first click within range freezes this fireplace and records its frame
 * on MasterFireplace. Clicks on other fireplaces must then match that frame, and each match raises
 * the master's aligned count until MasterSlotCountToTrigger is reached and OnComplete fires. A
 * mismatch clears the master's frozen frame, which makes every frozen fireplace relight and resume
 * cycling on its next Update.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

internal class Fireplace : MonoBehaviour 
{
    public GameObject FireObject;
    public GameObject Rotate1;
    public GameObject Rotate2;
    public GameObject Rotate3;

    public Fireplace MasterFireplace;
    public Renderer SlotDisplayRenderer;
    public Texture2D[] Rotations = new Texture2D[4];
    /// <summary>
    /// Read and written only on the master instance; every fireplace, the master included, goes
    /// through MasterFireplace.
    /// </summary>
    protected int MasterAligned;

    public int MasterSlotCountToTrigger = 4;
    /// <summary>
    /// A value of -1 means no frame is frozen for the current attempt.
    /// </summary>
    public int MasterFrozenOn = -1;

    public int CurrentFrame;
    public int ThisFrozenOn = -1;
    public float FrameChangeTime = 1f;
    protected float LastFrameChange;
    public bool IsMaster;

    public UnityEngine.Events.UnityEvent OnComplete;

    public void Update()
    {
        // Reset path: a mismatch cleared the master frame, so this frozen fireplace relights and
        // unfreezes.
        if (MasterFireplace.MasterFrozenOn == -1 && ThisFrozenOn != -1 )
        {
            Fail();
            ThisFrozenOn = -1;
        }

        if (ThisFrozenOn == -1)
        {
            if (LastFrameChange < Time.time)
            {
                LastFrameChange = Time.time + FrameChangeTime;
                if (Rotate1 != null && Rotate2 != null && Rotate3 != null)
                {
                    iTween.RotateAdd(Rotate1, new Vector3(0, 180, 0), FrameChangeTime * .35f);
                    iTween.RotateAdd(Rotate2, new Vector3(0, 180, 0), FrameChangeTime * .6f);  
                    iTween.RotateAdd(Rotate3, new Vector3(0, 180, 0), FrameChangeTime * .9f);
                }

                // Wraps around, so with 4 textures the frame goes 0, 1, 2, 3, 0.
                CurrentFrame = (CurrentFrame + 1)%Rotations.Length;
                SlotDisplayRenderer.material.mainTexture = Rotations[CurrentFrame];
            }
        }
    }

    public void Fail()
    {
        // A delayed Fail that comes after a new fireplace froze keeps that fireplace's count.
        if (MasterFireplace.MasterFrozenOn == -1)
            MasterFireplace.MasterAligned = 0;
        FireObject.SetActive(true);
        MasterAudio.PlaySound3DAndForget("Relight", transform);
    }

    public void Lock()
    {
        MasterFireplace.MasterAligned++;
        // Fires when the count goes above one less than the target. With the default of 4, that
        // happens on the fourth Lock.
        if (MasterFireplace.MasterSlotCountToTrigger-1 < MasterFireplace.MasterAligned)
        {
            Debug.Log("All Aligned");

            if (MasterFireplace.OnComplete != null)
            {
                MasterFireplace.OnComplete.Invoke();
            }
            
        }
        SoftLock();
    }

    public void SoftLock()
    {
        MasterAudio.PlaySound3DAndForget("Extinguish", transform);
        FireObject.SetActive(false);
    }

    public void OnMouseDown()
    {
        Debug.Log("Current = " + CurrentFrame + ", Master = " + MasterFireplace.MasterFrozenOn);
        if (Vector3.Distance(transform.position, LevelSetup.Instance.Player.transform.position) > 5)
        {
            return;
        }
        LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(0.1f);

        // _shownHint is static, so the hint appears once, shared across all fireplaces.
        if (!_shownHint)
        {
            _shownHint = true;
            SubtitleManager.SetSubtitle("Hint: Match your suits", 5);
        }

        if (ThisFrozenOn == -1)
        {
            if (MasterFireplace.MasterFrozenOn == -1)
            {
                ThisFrozenOn = CurrentFrame;
                MasterFireplace.MasterFrozenOn = CurrentFrame;
                Lock();

            }
            else
            {
                // Mismatch: puts this fire out, relights it after 1.5 seconds through Fail, and
                // clears the master frame so the frozen fireplaces reset.
                if (CurrentFrame != MasterFireplace.MasterFrozenOn)
                {
                    MasterAudio.PlaySound3DAndForget("Extinguish", transform);
                    FireObject.SetActive(false);
                    Invoke("Fail", 1.5f);
                    MasterFireplace.MasterFrozenOn = -1;
                }
                else
                {
                    ThisFrozenOn = CurrentFrame;
                    Lock();
                }
                
            }
        }
    }

    private static bool _shownHint = false;
}
