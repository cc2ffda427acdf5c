/*
 * Scales room lighting by how many DressingRoomLight objects are lit. Awake sets the static
 * Instance and collects the lights before any Start runs, so candles can call LightsChanged.
 * FullLight turns fog off and deactivates the manager, and LightsChanged then returns early.
 */
using System;
using System.Linq;
using UnityEngine;

internal class DressingRoomLightManager : MonoBehaviour
{
    public float LightStrengthMax;
    public float LightStrengthMin;
    
    public Light DirectionalLight;
    public static DressingRoomLightManager Instance;
    private DressingRoomLight[] _lights;
    public int Lit;
    public EnemyFlashlight EndRoomFlashlight;
    public float EndRoomRadiusMax = 50;
    public float EndRoomRadiusMin = 3;
    public Color StartFog = new Color32(45, 22, 7, 0);
    public Color EndFog = new Color32(0, 0, 0, 0);

    public void LightsChanged()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        Lit = _lights.Count(l => l.Light.activeSelf);

        // Fraction lit. For example, 3 of 8 gives 0.375, and with the default radii the end-room
        // radius is 3 + 0.375 × 47 ≈ 20.6.
        var percent = (float) Lit/_lights.Length;

        var dynLight = EndRoomFlashlight.Dyn;

        if (dynLight != null)
        {
            dynLight.lightRadius = Mathf.Lerp(EndRoomRadiusMin, EndRoomRadiusMax, percent);
        }

        // Fog is removed when all lights, or all but one, are lit. Otherwise the fog colour runs
        // from EndFog at none lit toward StartFog as more are lit.
        if (Lit >= _lights.Length - 1)
        {
            RenderSettings.fog = false;
        }
        else
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = Color.Lerp(EndFog, StartFog, percent);
        }


        DirectionalLight.intensity = Mathf.Lerp(LightStrengthMin, LightStrengthMax, percent);

    }

    public void FullLight()
    {
        RenderSettings.fog = false;
        gameObject.SetActive(false);
    }

    public void Awake()
    {
        Instance = this;
        _lights = FindObjectsOfType<DressingRoomLight>();
    }

    public void Start()
    {
        LightsChanged();
    }
}
