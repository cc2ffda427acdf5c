/*
 * Opens a shutter, two light beams and a moving platform's collider once the player has stood in
 * PlayerUnlockZone for two seconds. Update locks the player and schedules a single delayed
 * OpenShutter. OpenShutter opens only if the player is still in the zone; otherwise it just clears
 * Opening, so a later frame can try again.
 */
using System;
using UnityEngine;
using System.Linq;
using DarkTonic.MasterAudio;
using JaltaVan;
using Random = UnityEngine.Random;

internal class BedlamShutter : MonoBehaviour
{
    public BoxCollider PlayerUnlockZone;
    public GameObject Lightbeam;
    
    public GameObject LB2;

    public Renderer Shutter;
    public Material OpenMaterial;
    public Material CloseMaterial;

    public bool Open;
    protected bool Opening;
    public bool CloseAtStart;

    public void Update()
    {
        // Checked in Update, so setting this flag at any time closes the shutter on the next
        // frame, after which the flag is cleared.
        if (CloseAtStart)
        {
            CloseAtStart = false;
            CloseShutter();
        }

        if (PlayerUnlockZone.bounds.Contains(LevelSetup.Instance.Player.transform.position))
        {
            if (!Open && !Opening)
            {
                Opening = true;

                // The same value is used for the player lock and the Invoke delay.
                var time = 2f;

                LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(time);
                Invoke("OpenShutter", time);
            }
        }
    }

    public void CloseShutter()
    {
        Open = false;
        Shutter.sharedMaterial = CloseMaterial;
        Lightbeam.SetActive(false);
        LB2.SetActive(false);
        LB2.GetComponent<MovingPlatform>().ToggleOff();
    }

    public void OpenShutter()
    {
        Opening = false;
        if (PlayerUnlockZone.bounds.Contains(LevelSetup.Instance.Player.transform.position))
        {
            Open = true;
            Lightbeam.SetActive(true);
            LB2.SetActive(true);
            LB2.GetComponent<MovingPlatform>().ToggleOn();
            Shutter.sharedMaterial = OpenMaterial;
        }
        
    }
}
