// Stand-in for the DarkTonic Master Audio package (sound middleware): the members that the game's
// scripts call. Sounds and music changes are one Debug.Log line each; nothing is played.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio _instance;
        bool _started;

        /// <summary>The MasterAudio in the level, or null.</summary>
        public static MasterAudio SafeInstance { get { return _instance == null ? null : _instance; } }

        /// <summary>True once the level's MasterAudio has started.</summary>
        public static bool SoundsReady { get { return SafeInstance != null && _instance._started; } }

        public static PlaylistController OnlyPlaylistController { get { return FindObjectOfType<PlaylistController>(); } }

        public void Awake() { _instance = this; }
        public void Start() { _started = true; }

        public static void PlaySound(string sType) { Log(sType, null); }
        public static void PlaySoundAndForget(string sType) { Log(sType, null); }
        public static void PlaySound3DAndForget(string sType, Transform sourceTrans, bool attachToSource = false) { Log(sType, sourceTrans); }
        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans) { Log(sType, sourceTrans); }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
            Debug.Log("Music: all playlists fade to volume " + targetVolume + " over " + fadeTime + " s");
        }

        static void Log(string sound, Transform at)
        {
            Debug.Log("Sound: " + sound + (at == null ? "" : " at " + at.position));
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        public string PlaylistName = "";
        public float Volume = 1;

        /// <summary>
        /// playFirstClip is ignored here. Master Audio uses it to decide whether the new playlist
        /// starts playing.
        /// </summary>
        public void ChangePlaylist(string playlistName, bool playFirstClip = true)
        {
            PlaylistName = playlistName;
            Debug.Log("Music: playlist " + playlistName);
        }

        /// <summary>
        /// This only logs. The pitch and duckedTimePercentage are ignored and Volume stays as it
        /// is, unlike Master Audio, which lowers the music for duckLength.
        /// </summary>
        public void DuckMusicForTime(float duckLength, float pitch, float duckedTimePercentage)
        {
            Debug.Log("Music: ducked for " + duckLength + " s");
        }

        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            Volume = targetVolume;
            Debug.Log("Music: fades to volume " + targetVolume + " over " + fadeTime + " s");
        }
    }

    public class DynamicSoundGroupCreator : MonoBehaviour { }
}
