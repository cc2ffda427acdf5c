/*
 * Sequencer event that plays an external video full screen on black with hidden controls, choosing
 * the 1920 or 640 file by UseHQVideo; DisableThis skips playback entirely.
 */
using UnityEngine;
using JaltaVan;

[USequencerEvent("Fullscreen/Cutscene Video")]
[USequencerEventHideDuration]
[USequencerFriendlyName("External Video")]
public class SWUSCutsceneVideo : USEventBase
{
	public string Filename1920;
	public string Filename640;
	
	protected bool UseHQVideo = false;
	public bool DisableThis = false;

	public override void FireEvent()
	{
		if (DisableThis)
		{
			return;
		}
		

		// UseHQVideo defaults to false, so Filename640 plays unless it is changed.
		if (UseHQVideo)
		{
			Handheld.PlayFullScreenMovie(VideoUtil.GetVideoFilename(Filename1920),Color.black,FullScreenMovieControlMode.Hidden,FullScreenMovieScalingMode.AspectFit);
		}
		else
		{
			Handheld.PlayFullScreenMovie(VideoUtil.GetVideoFilename(Filename640), Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		}
	}

	public override void ProcessEvent(float runningTime)
	{
		
	}
}
