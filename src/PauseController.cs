/*
 * Toggles pause by freezing time, pausing every playing audio source and later resuming exactly
 * those, and showing the pause menu. Its button image hides while any cutscene sequencer runs and
 * comes back when none does.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

class PauseController : MonoBehaviour {

    public GameObject PauseMenu;

    public bool On = true;

    List<AudioSource> PlayingClips = new List<AudioSource>();

    CutsceneIcon Icon;

    public void Start() {
        // Time scale carries over between scene loads, so it is reset here so the scene starts
        // unpaused.
        Time.timeScale = 1f;
        Icon = transform.root.GetComponentInChildren<CutsceneIcon>();
    }

    public void Update() {
        if(Icon != null) {
            if(On && Icon.AnySequencersActive()) {
                On = false;
                GetComponent<Image>().enabled = false;
            }
            else if(!On && !Icon.AnySequencersActive()) {
                On = true;
                GetComponent<Image>().enabled = true;
            }
        }
    }

    public void Pause() {
        if(LevelSetup.Instance != null && LevelSetup.Instance.Player != null) {
            LevelSetup.Instance.Player.GetComponent<PlayerNavMeshController>().LockPlayer(0.1f);
        }

        if(Time.timeScale > 0f) {
            Time.timeScale = 0;

            IEnumerable<AudioSource> clips = FindObjectsOfType<AudioSource>().Where(s => s.isPlaying);
            // Only sources playing at the moment of pause are stored, so resuming does not start
            // sources that were idle.
            PlayingClips = clips.ToList();

            foreach(AudioSource source in PlayingClips) {
                source.Pause();
            }
        }
        else {
            foreach(AudioSource source in PlayingClips) {
                source.Play();
            }

            PlayingClips.Clear();
            Time.timeScale = 1f;
        }

        // The 0.5 threshold separates the two states this method sets, 0 when paused and 1 when
        // running.
        PauseMenu.SetActive(Time.timeScale <= 0.5f);
        GetComponent<Image>().color = Time.timeScale > 0.5f ? Color.white : Color.gray;
    }
}
