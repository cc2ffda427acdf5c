/*
 * Exercises the cutscene scripts: timed subtitles, hint and dub zones, triggers and switches that
 * play a sequence, the sequencer events fired along a sequence's timeline, and playback and music
 * setup. Results are read from the subtitle display, audio sources, TranslatableText.Marked and
 * the text log. Music ducking, fades and movie playback each leave lines in that log.
 */
using DarkTonic.MasterAudio;
using JaltaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : Level
{
    /// <summary>
    /// Puts a MasterAudio and a PlaylistController on one object, for the tests that expect music
    /// lines in the log.
    /// </summary>
    static GameObject Music()
    {
        var music = Make("Music");
        music.AddComponent<MasterAudio>();
        music.AddComponent<PlaylistController>();
        return music;
    }

    [Fact]
    public void SubtitlesShowUntilTheirTimeAndZonesShowTheirsOnce()
    {
        // Called before any subtitle display exists. The test expects this call not to fail and
        // the later subtitles to work normally.
        SubtitleManager.SetSubtitle("nobody listens");
        var subtitles = MakeSubtitles();
        var level = MakeLevel(new Vector3(0, 0, -9));
        var hint = Make("Hint Zone").AddComponent<HintZone>();
        hint.gameObject.AddComponent<BoxCollider>();
        hint.Hint = "Hint: hide";
        var dub = Make("Dub Zone", new Vector3(0, 0, 5)).AddComponent<DubZone>();
        dub.Text = "Willa: Who's there?";
        dub.audio.clip = AudioClip.Create("Who", 44100 * 2, 1, 44100, false);
        Activate(subtitles.gameObject, level.gameObject, hint.gameObject, dub.gameObject, Music());
        Run(0.1f);
        // A 1-second subtitle is expected to show after 0.1 s and be gone after a further 1 s.
        SubtitleManager.SetSubtitle("Willa: Hello", 1);
        Run(0.1f);
        Assert.Equal("Willa: Hello", subtitles.Display.text);
        Assert.True(subtitles.Display.enabled && subtitles.Background.activeSelf);
        Run(1);
        Assert.False(subtitles.Display.enabled || subtitles.Background.activeSelf);

        // The hint zone's box is at the origin, so moving the player there is expected to show the
        // hint. The timed subtitle set afterwards replaces it.
        level.Player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal("Hint: hide", subtitles.Display.text);
        SubtitleManager.SetSubtitle("Willa: Shh", 1);
        Run(0.1f);
        Assert.Equal("Willa: Shh", subtitles.Display.text);
        // The dub text is expected to be marked for translation already, before the player reaches
        // its zone.
        Assert.Contains("Willa: Who's there?", TranslatableText.Marked);

        // The dub clip is 88200 samples at 44100 Hz, which is 2 seconds. That matches the ducking
        // length expected in the log.
        level.Player.transform.position = new Vector3(0, 0, 5);
        Run(0.1f);
        Assert.Equal("Willa: Who's there?", subtitles.Display.text);
        Assert.True(dub.audio.isPlaying);
        Assert.Contains("Music: ducked for 2 s", Log.ToString());
        // Leaving the dub zone is expected to leave its line on screen.
        level.Player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal("Willa: Who's there?", subtitles.Display.text);
    }

    /// <summary>
    /// At PlaybackRate 2 a sequence lasts half its Duration in real time: a Duration of 4 becomes 2
    /// seconds, and 2 becomes 1.
    /// </summary>
    static USSequencer Sequence(float duration)
    {
        var sequence = Make("Sequence").AddComponent<USSequencer>();
        sequence.Duration = duration;
        sequence.PlaybackRate = 2;
        return sequence;
    }

    [Fact]
    public void SequenceTriggerPlaysTheCutsceneWithThePlayerHidden()
    {
        var level = MakeLevel(new Vector3(0, 0, -9));
        var main = Make("Main Camera");
        var cutscene = Make("Cutscene Camera");
        var trigger = Make("Trigger").AddComponent<SequenceTrigger>();
        trigger.gameObject.AddComponent<BoxCollider>();
        trigger.MainCamera = main;
        trigger.CutsceneCamera = cutscene;
        trigger.Sequence = Sequence(4);
        Activate(level.gameObject, main, trigger.gameObject, trigger.Sequence.gameObject);
        Run(0.1f);
        Assert.False(trigger.Sequence.IsPlaying);

        level.Player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.True(trigger.Sequence.IsPlaying);
        Assert.True(cutscene.activeSelf && !main.activeSelf);
        Assert.True(level.Invincible && CameraRailHook.Disabled);
        Assert.False(level.Player.activeSelf);
        // The lock is expected to last about the 2 seconds of playback, less the 0.1 s already
        // run.
        Assert.InRange(level.Player.GetComponent<PlayerNavMeshController>().LockUntil - Time.time, 1.8f, 2);
        // After 2 more seconds the 4-second sequence at rate 2 has ended. Everything the trigger
        // changed is expected to be undone.
        Run(2);
        Assert.False(trigger.Sequence.IsPlaying);
        Assert.True(main.activeSelf && !cutscene.activeSelf);
        Assert.False(level.Invincible || CameraRailHook.Disabled);
        Assert.True(level.Player.activeSelf);
    }

    [Fact]
    public void SwitchCutscenePlaysOnceOnACloseClick()
    {
        // The camera sits above the lever, tilted down towards it. The player at (0,0,9) stands 1
        // unit from the lever at (0,0,10).
        MakeCamera(new Vector3(0, 12, -2), new Vector3(60, 0, 0));
        var level = MakeLevel(new Vector3(0, 0, 9));
        var lever = Make("Lever", new Vector3(0, 0, 10)).AddComponent<SwitchCutscene>();
        lever.gameObject.AddComponent<BoxCollider>();
        lever.Sequence = Sequence(2);
        lever.OneTime = true;
        lever.FlipRotation = true;
        lever.MakeInvincible = false;
        lever.HidePlayer = false;
        Activate(level.gameObject, lever.gameObject, lever.Sequence.gameObject);
        Run(0.1f);

        // FlipRotation is expected to turn the lever to yaw 180. With MakeInvincible and
        // HidePlayer false, the player stays visible and vulnerable.
        Click(lever.transform.position);
        Assert.True(lever.Sequence.IsPlaying);
        Assert.Equal(180, lever.transform.eulerAngles.y, 2);
        Assert.True(level.Player.activeSelf);
        Assert.False(level.Invincible);
        Run(1.1f);
        Assert.False(lever.Sequence.IsPlaying);
        // With OneTime set, the second click comes after the 1-second sequence has ended. It is
        // expected neither to replay the sequence nor to turn the lever back.
        Click(lever.transform.position);
        Assert.False(lever.Sequence.IsPlaying);
        Assert.Equal(180, lever.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void SequencerEventsFireAtTheirTimes()
    {
        var subtitles = MakeSubtitles();
        var actor = Make("Actor");
        actor.AddComponent<Animator>();
        actor.AddComponent<MeshRenderer>();
        // Rate 1 here, so the timeline runs in real seconds: the dialogue from 1 to 3, the
        // subtitle from 4 to 5, and the end at 6.
        var sequence = Sequence(6);
        sequence.PlaybackRate = 1;
        var dialogue = Make("Dialogue", Vector3.zero, sequence.transform).AddComponent<SWUSCutsceneDialogue>();
        dialogue.textToPrint = "Willa: Run";
        dialogue.Duration = 2;
        dialogue.FireTime = 1;
        dialogue.printRatePerCharacter = 0.2f;
        dialogue.SetTalkingAnimator = true;
        dialogue.Audio = AudioClip.Create("Run", 100, 1, 100, false);
        dialogue.AffectedObject = actor;
        var subtitle = Make("Subtitle", Vector3.zero, sequence.transform).AddComponent<SWUSSubtitle>();
        subtitle.Subtitle = "Later";
        subtitle.FireTime = 4;
        subtitle.Duration = 1;
        var duck = Make("Duck", Vector3.zero, sequence.transform).AddComponent<SWUSAudioDuck>();
        duck.Duration = 3;
        var play = Make("Play", Vector3.zero, sequence.transform).AddComponent<SWUSAudioPlay>();
        play.Playlist = "Chase";
        var video = Make("Video", Vector3.zero, sequence.transform).AddComponent<SWUSCutsceneVideo>();
        video.Filename640 = "Intro_640";
        var skipped = Make("Skipped", Vector3.zero, sequence.transform).AddComponent<SWUSCutsceneVideo>();
        skipped.Filename640 = "Outro_640";
        skipped.DisableThis = true;
        var shadows = Make("Shadows", Vector3.zero, sequence.transform).AddComponent<SWUSRendererShadows>();
        shadows.AffectedObject = actor;
        Activate(subtitles.gameObject, actor, sequence.gameObject, Music());
        // The dialogue line is expected to be marked for translation on activation, before the
        // sequence plays.
        Run(0.1f);
        Assert.Contains("Willa: Run", TranslatableText.Marked);

        sequence.Play();
        Run(0.1f);
        Assert.Equal("Chase", MasterAudio.OnlyPlaylistController.PlaylistName);
        Assert.Contains("Music: ducked for 3 s", Log.ToString());
        // Handheld.PlayFullScreenMovie logs the path it receives, so the expected line shows the
        // 640 file with an .mp4 extension. The video with DisableThis set is expected not to play.
        Assert.Contains("Movie: Intro_640.mp4", Log.ToString());
        Assert.DoesNotContain("Outro", Log.ToString());
        Assert.False(actor.GetComponent<Renderer>().receiveShadows);
        // At 1.1 s the dialogue (fire time 1) is running: its text shows, and the actor talks and
        // plays the clip. The duck is expected to last the dialogue's Duration of 2 s, not the
        // clip's 1 s (100 samples at 100 Hz).
        Run(1);
        Assert.Equal("Willa: Run", subtitles.Display.text);
        Assert.True(actor.GetComponent<Animator>().GetBool("Talking"));
        Assert.True(actor.GetComponent<AudioSource>().isPlaying);
        Assert.False(actor.GetComponent<AudioSource>().playOnAwake);
        Assert.Contains("Music: ducked for 2 s", Log.ToString());
        // At 3.1 s the 2-second dialogue has ended. At 4.1 s the subtitle that fires at 4 is
        // expected to show.
        Run(2);
        Assert.False(actor.GetComponent<Animator>().GetBool("Talking"));
        Run(1);
        Assert.Equal("Later", subtitles.Display.text);

        // UndoEvent is expected to stop the dialogue audio at once, without running time.
        dialogue.UndoEvent();
        Assert.False(actor.GetComponent<AudioSource>().isPlaying);
        // At 6.1 s the 6-second sequence has stopped. Firing the dialogue again is expected to put
        // the clip back on the actor's source without starting it.
        Run(2);
        Assert.False(sequence.IsPlaying);
        actor.GetComponent<AudioSource>().clip = null;
        dialogue.FireEvent();
        Assert.Same(dialogue.Audio, actor.GetComponent<AudioSource>().clip);
        Assert.False(actor.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PlaybackIsSlowedForTheFirstSecondsAndMusicStartsOnCutsceneLevels()
    {
        // A 60-second sequence at rate 2 is still playing after the 6 seconds run below.
        var sequence = Sequence(60);
        var alter = Make("Alter").AddComponent<AlterPlaybackForASequence>();
        alter.sequence = sequence;
        var creator = Make("Sounds");
        creator.AddComponent<DynamicSoundGroupCreator>().enabled = false;
        var setup = Make("Music Setup").AddComponent<MusicSetupCutsceneLevels>();
        setup.Playlist = "Cutscene";
        Activate(sequence.gameObject, alter.gameObject, creator, setup.gameObject);
        // Activation alone is expected to create the MasterAudio instance and to enable the sound
        // group creator that started disabled.
        Assert.NotNull(MasterAudio.SafeInstance);
        Assert.True(creator.GetComponent<DynamicSoundGroupCreator>().enabled);
        // After 6 seconds the playback rate is expected to be -3, to one decimal place.
        Run(6);
        Assert.Equal(-3, sequence.PlaybackRate, 1);
        Assert.Equal("Cutscene", MasterAudio.OnlyPlaylistController.PlaylistName);
        Assert.Contains("Music: fades to volume 1 over 0.2 s", Log.ToString());
    }
}
