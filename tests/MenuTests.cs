/*
 * Tests the pause button, quality switching, level selection and the timed or triggered level
 * changes. Each test builds its components on bare objects, sets Time.timeScale,
 * Application.loadedLevel or player prefs by hand, then runs or steps the engine. It checks the
 * resulting time scale, loaded level, log lines and UI state. Several tests rely on timings chosen
 * just before and just after a component's delay.
 */
using System.Linq;
using JaltaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Level
{
    [Fact]
    public void PauseStopsTimeAndSoundThenResumes()
    {
        var level = MakeLevel();
        var menu = Make("Pause Menu");
        var ui = Make("UI");
        var button = Make("Pause Button", Vector3.zero, ui.transform);
        var pause = button.AddComponent<PauseController>();
        var image = button.AddComponent<Image>();
        pause.PauseMenu = menu;
        Make("Cutscene Icon", Vector3.zero, ui.transform).AddComponent<CutsceneIcon>();
        var sequence = Make("Sequence").AddComponent<USSequencer>();
        sequence.Duration = 1;
        var playing = Make("Radio").AddComponent<AudioSource>();
        var quiet = Make("Quiet").AddComponent<AudioSource>();
        Activate(level.gameObject, menu, ui, sequence.gameObject, playing.gameObject, quiet.gameObject);
        // The level is expected to reset the 0.5 time scale to 1 within 0.1 s.
        Time.timeScale = 0.5f;
        Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        // Only the radio is playing when the game pauses. On resume it must play again while the
        // quiet source stays stopped.
        playing.Play();

        // Pause works as a toggle. The first call stops time and audio, shows the menu and turns
        // the button grey. The second call undoes each of these.
        pause.Pause();
        Assert.Equal(0, Time.timeScale);
        Assert.False(playing.isPlaying);
        Assert.True(menu.activeSelf);
        Assert.Equal(Color.gray, image.color);
        Run(1);
        pause.Pause();
        Assert.Equal(1, Time.timeScale);
        Assert.True(playing.isPlaying);
        Assert.False(quiet.isPlaying);
        Assert.False(menu.activeSelf);
        Assert.Equal(Color.white, image.color);

        // While the 1 s sequence plays, the pause button's image is hidden. It is shown again once
        // the sequence has finished.
        sequence.Play();
        Run(0.1f);
        Assert.False(image.enabled);
        Run(1);
        Assert.True(image.enabled);
    }

    [Fact]
    public void QualitySwitchesBetweenLowAndHighSpec()
    {
        // A stored spec of 0 makes the manager start in low spec before any call.
        PlayerPrefs.SetInt("PerformanceSpec", 0);
        var smoke = Make("Smoke");
        smoke.AddComponent<ParticleSystem>().maxParticles = 300;
        var mirror = Make("Mirror").AddComponent<MirrorReflection>();
        var camera = Make("Camera");
        camera.AddComponent<EdgeDetectEffectNormals>();
        camera.AddComponent<AntialiasingAsPostEffect>();
        var manager = Make("Quality").AddComponent<PerformanceManager>();
        manager.gameObject.AddComponent<Image>();
        manager.MainCamera = camera;
        Activate(smoke, mirror.gameObject, camera, manager.gameObject);
        Assert.False(manager.HighSpec);

        // ToggleSpec flips HighSpec on each call, so two calls return to low.
        manager.ToggleSpec();
        Assert.True(manager.HighSpec);
        manager.ToggleSpec();
        // In low spec the particles are capped at 20, the mirror and both camera effects are off,
        // the LOD level is 150 and the image is grey.
        Assert.Equal(20, smoke.GetComponent<ParticleSystem>().maxParticles);
        Assert.False(mirror.enabled || camera.GetComponent<EdgeDetectEffectNormals>().enabled || camera.GetComponent<AntialiasingAsPostEffect>().enabled);
        Assert.Equal(150, QualitySettings.maximumLODLevel);
        Assert.Equal(Color.gray, manager.GetComponent<Image>().color);

        // SetHighSpec brings back the smoke's original 300 particles, the mirror and edge effect,
        // and an LOD level of 700.
        manager.SetHighSpec();
        Assert.Equal(300, smoke.GetComponent<ParticleSystem>().maxParticles);
        Assert.True(mirror.enabled && camera.GetComponent<EdgeDetectEffectNormals>().enabled);
        Assert.Equal(700, QualitySettings.maximumLODLevel);
    }

    [Fact]
    public void LevelButtonsLockUnreachedLevelsAndLoadTheirLevel()
    {
        // With MaxLevel 3, levels 1 and 3 are open and level 4 is locked with its sign shown.
        // Level 55 is expected to stay open as well.
        PlayerPrefs.SetInt("MaxLevel", 3);
        Application.loadedLevel = 1;
        var buttons = new[] { 1, 3, 4, 55 }.Select(n =>
        {
            var button = Make("Level " + n).AddComponent<UINextLevel>();
            button.gameObject.AddComponent<Button>();
            button.Level = n;
            button.EnforceLevel = true;
            button.DisableSign = Make("Sign", Vector3.zero, button.transform);
            return button;
        }).ToArray();
        var music = Make("Playlist Audio");
        Activate(buttons.Select(b => b.gameObject).Concat(new[] { music }).ToArray());
        Run(0.1f);
        Assert.Equal(new[] { true, true, false, true }, buttons.Select(b => b.GetComponent<Button>().interactable));
        Assert.Equal(new[] { false, false, true, false }, buttons.Select(b => b.DisableSign.activeSelf));

        // Going to a level while time is stopped destroys the playlist object and resets time to
        // 1. After one step, level 3 is loaded and no objects are left.
        Time.timeScale = 0;
        buttons[1].GoToLevel();
        Assert.False(music);
        Assert.Equal(1, Time.timeScale);
        Engine.Step(1 / 30f);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Empty(GameObject.FindObjectsOfType<GameObject>());

        // Restart reloads the current level, 3, which is seen in the last non-empty log line.
        var restart = Make("Restart").AddComponent<UINextLevel>();
        Activate(restart.gameObject);
        restart.Restart();
        Engine.Step(1 / 30f);
        Assert.Contains("Loading level 3", Log.ToString().Split('\n').Last(l => l.Length > 0));
    }

    [Fact]
    public void LevelChangesHappenAfterTheirTimersFadesAndMovies()
    {
        Application.loadedLevel = 2;
        // A 1 s timer: level 2 is still loaded at 0.9 s, and level 7 by 1.1 s.
        var timer = Make("Timer").AddComponent<GoToLevelTimer>();
        timer.Timer = 1;
        timer.Level = 7;
        Activate(timer.gameObject);
        Run(0.9f);
        Assert.Equal(2, Application.loadedLevel);
        Run(0.2f);
        Assert.Equal(7, Application.loadedLevel);

        // A time scale of 0 does not hold back the 0.5 s wait. NextLevel goes from 7 to 8.
        Time.timeScale = 0;
        var async = Make("Async").AddComponent<LoadDestinationAsync>();
        async.NextLevel = true;
        async.Wait = 0.5f;
        Activate(async.gameObject);
        Run(0.6f);
        Assert.Equal(8, Application.loadedLevel);

        // With an explicit LevelID and no Wait set, level 4 loads within 0.1 s.
        async = Make("Async").AddComponent<LoadDestinationAsync>();
        async.LevelID = 4;
        Activate(async.gameObject);
        Run(0.1f);
        Assert.Equal(4, Application.loadedLevel);

        // The camera fade is complete after its 1 s while level 4 is still loaded. The next level,
        // 5, loads by 1.6 s.
        var fade = Make("Fade").AddComponent<FadeOutEffect>();
        fade.FadeTime = 1;
        Activate(fade.gameObject);
        fade.DoFade();
        Run(1.1f);
        Assert.Equal(1, iTween.CameraFadeAmount);
        Assert.Equal(4, Application.loadedLevel);
        Run(0.5f);
        Assert.Equal(5, Application.loadedLevel);

        // The movie name comes from Filename1920 with .mp4 added. Level 0 then loads within 0.1 s.
        var video = Make("Video").AddComponent<VideoThenLoadLevel>();
        video.Filename1920 = "Ending";
        video.Level = 0;
        Activate(video.gameObject);
        Run(0.1f);
        Assert.Contains("Movie: Ending.mp4", Log.ToString());
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void StartScreenDrawsAndWaitsForAClickOrEscape()
    {
        // The screen draws its texture through the GUI. A left click loads the level named Farm.
        // On a new screen, Escape quits.
        var screen = Make("Start").AddComponent<StartScreen>();
        screen.ScreenThing = new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "Title" };
        Activate(screen.gameObject);
        Run(0.1f);
        Assert.Contains("GUI: texture Title", Log.ToString());
        Input.SetMouseButton(0, true);
        Engine.Step(1 / 30f);
        Assert.Equal("Farm", Application.loadedLevelName);
        Activate(Make("Start").AddComponent<StartScreen>().gameObject);
        Press(KeyCode.Escape);
        Assert.True(Engine.HasQuit);
    }
}
