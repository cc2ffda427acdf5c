/*
 * Sequencer event that, when fired, shows Subtitle through SubtitleManager for the event's
 * Duration; nothing happens per frame.
 */
using UnityEngine;
using JaltaVan;

[USequencerEvent("Fullscreen/Subtitle")]
[USequencerFriendlyName("Subtitle")]
class SWUSSubtitle : USEventBase
{
	[TextArea]
	public string Subtitle;
	
	public override void FireEvent()
	{
		SubtitleManager.SetSubtitle(Subtitle, Duration);
	}

	public override void ProcessEvent(float runningTime)
	{
		
	}
}
