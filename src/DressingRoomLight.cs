/*
 * A candle that the player puts out by entering PlayerExtinguishArea; LightCandle relights it.
 * Each change asks DressingRoomLightManager to recompute the room lighting, fades this object's
 * AudioSource volume and recolours the area's material.
 */
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(AudioSource))]
internal class DressingRoomLight : MonoBehaviour 
{
    public GameObject Light;
    public BoxCollider PlayerExtinguishArea;
    
    public string LightSFX;
    public string ExtinguishSFX;
    public float Volume = 0.3f;

    public void Update()
    {
        // An unlit candle skips the check, so extinguishing happens once for each lighting.
        if (!Light.activeSelf)
        {
            return;
        }

        if (PlayerExtinguishArea.bounds.Contains(LevelSetup.Instance.Player.transform.position))
        {
            ExtinguishCandle();
        }
    }

    public void ExtinguishCandle()
    {
        Light.SetActive(false);
        DressingRoomLightManager.Instance.LightsChanged();

        iTween.AudioTo(gameObject, 0, 1, 0.5f);
        MasterAudio.PlaySound(ExtinguishSFX);
        PlayerExtinguishArea.renderer.material.color = new Color32(0, 0, 0, 255);
    }

    public void LightCandle()
    {
        // The lighting sound plays only when the candle was actually unlit.
        if (!Light.activeSelf)
        {
            MasterAudio.PlaySound(LightSFX);
        }
        Light.SetActive(true);
        DressingRoomLightManager.Instance.LightsChanged();

        iTween.AudioTo(gameObject, Volume, 1, 1.5f);
        PlayerExtinguishArea.renderer.material.color = new Color32(255, 142, 0, 255);

    }
}
