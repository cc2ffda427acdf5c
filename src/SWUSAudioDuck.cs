/*
 * Sequencer event that, when fired, ducks the playlist music for the event's Duration; it does
 * nothing per frame.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using JaltaVan;

[USequencerFriendlyName("Audio Duck")]
[USequencerEvent("Audio/Duck Music")]
class SWUSAudioDuck : USEventBase
{
	public override void FireEvent()
	{
		MasterAudio.OnlyPlaylistController.DuckMusicForTime(Duration, 1, 0.95f);
	}

	public override void ProcessEvent(float runningTime)
	{
		
	}
}
