/*
 * Switches the scene between high and low graphics settings. These cover the LOD limit, mirror
 * reflections, particle caps, and the edge-detect and antialiasing effects on the main and
 * cutscene cameras. The button image is tinted to show the current state. Particle maximums are
 * recorded in Awake so that high spec can restore them later. Low spec is applied at startup when
 * it is the saved choice or when running on the Windows Phone 8 player.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

class PerformanceManager : MonoBehaviour {

	ParticleSystem[] _systems;
	/// <summary>
	/// Holds the original particle maximums, matched by index to _systems.
	/// </summary>
	int[] _systemsMax;

	public bool HighSpec = true;
	public GameObject MainCamera;
    public GameObject CutsceneCamera;

	public void Awake() {
        if(MainCamera == null) {
            Debug.LogWarning("Warning - Main Camera has not been set!");
        }

        _systems = FindObjectsOfType<ParticleSystem>();
        // Only systems present at Awake are tracked, so systems spawned later are not changed by
        // either setting.
        _systemsMax = _systems.Select(p => p.maxParticles).ToArray();

		// The saved preference defaults to 1, meaning high. High is what the scene already has;
		// a saved low is applied here.
		HighSpec = PlayerPrefs.GetInt("PerformanceSpec", 1) > 0;

		if(!HighSpec || Application.platform == RuntimePlatform.WP8Player) {
            SetLowSpec();
        }
    }

    public void ToggleSpec() {
        if(HighSpec) {
            SetLowSpec();
        }
        else {
            SetHighSpec();
        }
    }

    public void SetHighSpec() {
		GetComponent<Image>().color = Color.white;

		HighSpec = true;
		QualitySettings.maximumLODLevel = 700;

		Light[] lights = FindObjectsOfType<Light>();
		foreach(Light l in lights) {
			l.shadows = LightShadows.None;
		}

		MirrorReflection[] reflectors = FindObjectsOfType<MirrorReflection>();
		foreach(MirrorReflection r in reflectors) {
			r.enabled = true;
		}

		for (int i = 0; i < _systems.Length; i++) {
			_systems[i].maxParticles = _systemsMax[i];
		}

		MainCamera.GetComponent<EdgeDetectEffectNormals>().enabled = true;
        // The cutscene camera is optional and null-checked. The main camera is not checked here,
        // and Awake only logs a warning when it is missing.
        if(CutsceneCamera != null) {
            CutsceneCamera.GetComponent<EdgeDetectEffectNormals>().enabled = true;
        }

		MainCamera.GetComponent<AntialiasingAsPostEffect>().enabled = true;
        if(CutsceneCamera != null) {
            CutsceneCamera.GetComponent<AntialiasingAsPostEffect>().enabled = true;
        }
    }

    public void SetLowSpec() {
		GetComponent<Image>().color = Color.gray;

		HighSpec = false;
		// LOD is limited to 150 here, against 700 in high spec.
		QualitySettings.maximumLODLevel = 150;

		Light[] lights = FindObjectsOfType<Light>();
		foreach(Light l in lights) {
			l.shadows = LightShadows.None;
		}

		MirrorReflection[] reflectors = FindObjectsOfType<MirrorReflection>();
		foreach(MirrorReflection r in reflectors) {
			r.enabled = false;
		}

		for (int i = 0; i < _systems.Length; i++) {
			// Low spec caps every tracked system at 20 particles, and high spec restores each
			// system's recorded maximum.
			_systems[i].maxParticles = 20;
		}

		MainCamera.GetComponent<EdgeDetectEffectNormals>().enabled = false;
        if(CutsceneCamera != null) {
            CutsceneCamera.GetComponent<EdgeDetectEffectNormals>().enabled = false;
        }

		MainCamera.GetComponent<AntialiasingAsPostEffect>().enabled = false;
        if(CutsceneCamera != null) {
            CutsceneCamera.GetComponent<AntialiasingAsPostEffect>().enabled = false;
        }
    }
}
