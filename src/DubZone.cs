/*
 * The first time the player stands inside this object's collider bounds, it plays a voice line and
 * shows its subtitle. It can also duck the music for the length of the clip.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BoxCollider))]
class DubZone : MonoBehaviour {

    public Bounds Bounds;
    public bool Complete;

    [TextArea]
    public string Text = string.Empty;

    public float Time = 8f;
	public bool Duck = true;

    public void Start() {
        // The bounds are captured once here, so moving the object later does not move the zone.
        Bounds = this.collider.bounds;

        this.audio.dopplerLevel = 0;
        this.audio.panLevel = 0.3f;

        TranslatableText.MarkTranslation(Text);
    }

    public void Update() {
        if(Complete) {
            return;
        }
        if(LevelSetup.Instance == null || LevelSetup.Instance.Player == null) {
            return;
        }
        // The half-second wait after level load stops a player who spawns inside the zone from
        // triggering it at once.
        if(Bounds.Contains(LevelSetup.Instance.Player.transform.position) && UnityEngine.Time.timeSinceLevelLoad > 0.5f) {
            Complete = true;
            SubtitleManager.SetSubtitle(Text, Time);
            this.audio.Play();

            if(Application.isPlaying && Duck) {
                if(MasterAudio.SoundsReady) {
                    MasterAudio.OnlyPlaylistController.DuckMusicForTime(this.audio.clip.length, 1f, 0.95f);
                }
            }
        }
    }
}
