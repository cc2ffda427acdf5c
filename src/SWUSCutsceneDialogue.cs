/*
 * Sequencer event for a spoken line. When fired it shows a subtitle, plays the clip on the
 * affected object's AudioSource (adding one if absent), ducks the music and can set the Talking
 * animator flag. ProcessEvent reveals textToPrint a few characters at a time into currentText.
 * EndEvent, StopEvent and UndoEvent each stop the voice, and Undo also restores the text held
 * before firing.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using JaltaVan;

[USequencerEvent("Fullscreen/Cutscene Dialogue")]
[USequencerFriendlyName("Dialogue")]
public class SWUSCutsceneDialogue : USEventBase
{	
	public UILayer uiLayer;

	[TextArea]	
	public string textToPrint = string.Empty;
	public bool	 SetTalkingAnimator;
	public AudioClip Audio;
	public float AudioVolume = 1;
	public Rect	position = new Rect( 0, 0, 1, 1 );
	public float printRatePerCharacter;

	bool	 display			= false;
	string	 priorText			= string.Empty;
	string	 currentText		= string.Empty;

	public bool leavePanAlone;

	public void Awake()
	{
		if (Application.isPlaying)
		{
			// Registers the line for translation only in play mode, not when the component wakes
			// outside it.
			TranslatableText.MarkTranslation(textToPrint);
		}
	}
	
	public override void FireEvent()
	{
		if (SetTalkingAnimator)
		{
			AffectedObject.GetComponent<Animator>().SetBool("Talking",true);
		}			
		
		priorText		= currentText;
		currentText		= textToPrint;

		// With a positive Duration the text starts empty, so ProcessEvent can type it out over
		// time.
		if (Duration > 0f) currentText = string.Empty;

		display = true;
		
		SubtitleManager.SetSubtitle(textToPrint,Duration);

		var trackerAudio = AffectedObject.GetComponent<AudioSource>();
		
		if (!trackerAudio)
		{
			trackerAudio = AffectedObject.AddComponent<AudioSource>();
			trackerAudio.playOnAwake = false;
		}
		
		trackerAudio.dopplerLevel = 0f;
		
		if (leavePanAlone == false)
		{
			trackerAudio.panLevel = 0.3f;
		}

		if (trackerAudio.clip != Audio)
		{
			trackerAudio.clip = Audio;
		}
		
		trackerAudio.time = 0;
		trackerAudio.volume = AudioVolume;

		// When the sequence is not playing, the source is prepared but nothing plays and the music
		// is not ducked.
		if (!Sequence.IsPlaying)
		{
			return;
		}
		
		trackerAudio.Play();
		
		if (Application.isPlaying && MasterAudio.SoundsReady && MasterAudio.OnlyPlaylistController != null)
		{
			MasterAudio.OnlyPlaylistController.DuckMusicForTime(Duration, 1, 0.95f);
		}
	}

	public override string ToString()
	{
		return "Dialogue\n" + textToPrint;
	}

	public override void EndEvent()
	{
		if (SetTalkingAnimator)
		{
			AffectedObject.GetComponent<Animator>().SetBool("Talking", false);
		}

		var voice = AffectedObject.GetComponent<AudioSource>();

		if (voice)
		{
			voice.Stop();
		}
		
		base.EndEvent();
	}

	public override void ProcessEvent( float runningTime )
	{
		if (printRatePerCharacter <= 0.0f)
		{
			currentText = textToPrint;
		}
		else
		{

			// We need to work out where in the string to get to
			int	curNumChars	= (int)( runningTime / printRatePerCharacter );
			
			if (curNumChars < textToPrint.Length)
			{
				currentText = textToPrint.Substring(0, curNumChars);
			}
			else
			{
				currentText = textToPrint;
			}
		}

		display = true;
	}
	public override void StopEvent()
	{
		UndoEvent();
	}

	public override void UndoEvent()
	{		
		currentText = priorText;
		display = false;
		var voice = AffectedObject.GetComponent<AudioSource>();
		
		if (voice)
		{
			voice.Stop();
		}
	}
}
