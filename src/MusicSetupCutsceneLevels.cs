/*
 * Makes sure the audio manager and playlist controller exist, loading them from resources when no
 * instance is present. If a playlist is named, it then enables the dynamic sound groups and waits
 * until sounds are ready. It switches to that playlist only if a different one is playing.
 */
using UnityEngine;
using System.Collections;

using DarkTonic.MasterAudio;

/// <summary>
/// Music setup cutscene levels.
/// </summary>
class MusicSetupCutsceneLevels : MonoBehaviour {

    public string Playlist;

    public void Awake() {
        if(MasterAudio.SafeInstance == null) {
            GameObject master = Resources.Load("MasterAudio") as GameObject;
            GameObject playlist = Resources.Load("PlaylistController") as GameObject;

            Instantiate(playlist);
            Instantiate(master);
        }
        if(!string.IsNullOrEmpty(Playlist)) {
            StartCoroutine(AudioStart());
        }
    }

    public IEnumerator AudioStart() {
        DynamicSoundGroupCreator[] groups = FindObjectsOfType<DynamicSoundGroupCreator>();

        foreach (DynamicSoundGroupCreator soundGroup in groups) {
            soundGroup.enabled = true;
        }

        // Waits one frame after enabling the groups before it starts polling for readiness.
        yield return null;

        while(!MasterAudio.SoundsReady) {
            yield return null;
        }

        if(MasterAudio.OnlyPlaylistController.PlaylistName != Playlist) {
            MasterAudio.OnlyPlaylistController.FadeToVolume(1f, 0.2f);
            MasterAudio.OnlyPlaylistController.ChangePlaylist(Playlist);
        }
    }
}
