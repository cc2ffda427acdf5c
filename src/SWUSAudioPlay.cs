/*
 * Sequencer event that switches the playlist controller to the named Playlist when fired; it has
 * no per-frame work.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using JaltaVan;

[USequencerEvent("Audio/Music Start")]
[USequencerFriendlyName("Music Start")]
class SWUSAudioPlay : USEventBase
{
	public string Playlist;

	public override void FireEvent()
	{
		MasterAudio.OnlyPlaylistController.ChangePlaylist(Playlist, true);
	}

	public override void ProcessEvent(float runningTime)
	{
		
	}
}
