/*
 * Checks the room scripts by building small scenes with their public fields wired by hand,
 * activating everything at once and advancing time. The tests then read positions, enabled flags,
 * RenderSettings and the shared Log text, where sounds, music, movies and subtitles are written.
 * The player is moved either by setting its transform or by warping it. Run durations are picked
 * to fall on either side of the timings each script is expected to keep.
 */
using System.Linq;
using JaltaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests : Level
{
    [Fact]
    public void CradleTowerRaisesEnablesAndLocksPlatformsThenOpens()
    {
        var manager = Make("Tower").AddComponent<CradleTowerManager>();
        manager.TargetY = 2;
        manager.Stopper = manager.gameObject.AddComponent<NavMeshObstacle>();
        manager.CompleteSound = "Complete";
        // Two platforms at x 0 and x 4 start moving with Direction true in the z range -2 to 2,
        // aiming for TargetZ 1.
        var platforms = new[] { 0, 4 }.Select(x =>
        {
            var platform = Make("Platform", new Vector3(x, 0, 0)).AddComponent<CradleTowerPlatform>();
            platform.MinZ = -2;
            platform.MaxZ = 2;
            platform.TargetZ = 1;
            platform.Moving = true;
            platform.Direction = true;
            platform.ClickNoise = "Click";
            return platform;
        }).ToArray();
        Activate(platforms.Select(p => p.gameObject).Concat(new[] { manager.gameObject }).ToArray());
        // Before MovePlatformsIntoPosition, the platforms must stay disabled and at the origin
        // even though Moving is set.
        Run(1);
        Assert.False(platforms[0].enabled);
        AssertNear(Vector3.zero, platforms[0].transform.position);

        // The second call must not disturb the raise. After 3.6 s only the first platform has
        // reached TargetY 2 and been enabled, and the second follows within another 1.5 s.
        manager.MovePlatformsIntoPosition();
        manager.MovePlatformsIntoPosition();
        Run(3.6f);
        Assert.True(platforms[0].enabled);
        Assert.False(platforms[1].enabled);
        Assert.Equal(2, platforms[0].transform.position.y, 3);
        Run(1.5f);
        Assert.True(platforms[1].enabled);
        // By now the first platform has travelled along z and turned back, so Direction is false
        // and z lies between 0.5 and 1.9.
        Assert.False(platforms[0].Direction);
        Assert.InRange(platforms[0].transform.position.z, 0.5f, 1.9f);

        // At z 1.2, which is 0.2 from TargetZ 1, toggling movement must count as in position and
        // settle on exactly 1 after 1.1 s.
        platforms[0].transform.position = new Vector3(0, 2, 1.2f);
        platforms[0].ToggleMoving();
        Assert.True(platforms[0].InPosition);
        Run(1.1f);
        Assert.Equal(1, platforms[0].transform.position.z, 3);
        // A target of 5 lies beyond MaxZ 2, so the platform can't be in position and the Stopper
        // stays enabled.
        platforms[1].TargetZ = 5;
        platforms[1].ToggleMoving();
        Assert.False(platforms[1].InPosition);
        Assert.True(manager.Stopper.enabled);

        // With the target set to the current z, two toggles stop the platform in position. Once
        // both are placed, the tower disables both, turns off the Stopper, plays Complete exactly
        // once and fades every music playlist.
        platforms[1].TargetZ = platforms[1].transform.position.z;
        platforms[1].ToggleMoving();
        platforms[1].ToggleMoving();
        Run(0.1f);
        Assert.False(platforms[0].enabled || platforms[1].enabled);
        Assert.False(manager.Stopper.enabled);
        Assert.Single(Log.ToString().Split('\n'), l => l.StartsWith("Sound: Complete"));
        Assert.Contains("Music: all playlists fade to volume 0", Log.ToString());
    }

    [Fact]
    public void GunpowderLineBurnsAlongTheFuseThenExplodes()
    {
        MakeCamera(Vector3.zero, Vector3.zero);
        var level = MakeLevel();
        var fuse = Make("Fuse").AddComponent<CradleTowerGunpowderLine>();
        fuse.Line = Make("Trail").AddComponent<LineTrail>();
        // The three origin points make an L-shaped fuse, 4 units along x and then 4 along z, 8
        // units in all.
        fuse.OriginPoints = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 4) }
            .Select(p => Make("Point", p, fuse.transform).transform).ToArray();
        fuse.Spurt = Make("Spurt", Vector3.zero, fuse.transform);
        fuse.Timer = 4;
        fuse.ExplosionSFX = "Boom";
        Activate(level.gameObject, fuse.gameObject, fuse.Line.gameObject);
        // Before StartTimer the spurt is hidden, and the line renderer already holds the last
        // point, (4,0,4).
        Run(0.1f);
        Assert.False(fuse.Spurt.activeSelf);
        AssertNear(new Vector3(4, 0, 4), fuse.Line.GetComponent<LineRenderer>().GetPosition(2));

        // With Timer 4 on an 8-unit fuse, the burn moves 2 units a second. After 3 s it is 6 units
        // in, past the corner at (4,0,0) and 2 units up the z leg, at (4,0,2).
        fuse.StartTimer();
        Run(3);
        AssertNear(new Vector3(4, 0, 2), fuse.Spurt.transform.position, 0.1f);
        // At the 4 s mark the explosion sound plays, the fuse object deactivates and the level
        // turns invincible while a Violence Willa clone spawns.
        Run(1);
        Assert.Contains("Sound: Boom", Log.ToString());
        Assert.False(fuse.gameObject.activeSelf);
        Assert.True(level.Invincible);
        Assert.Contains(GameObject.FindObjectsOfType<GameObject>(), g => g.name == "Violence Willa(Clone)");
    }

    [Fact]
    public void DressingRoomCandlesGoOutUnderThePlayerAndLightTheRoom()
    {
        var level = MakeLevel(new Vector3(0, 0, -9));
        var end = Make("End Guard", new Vector3(0, 0, 30));
        var flashlight = end.AddComponent<EnemyFlashlight>();
        flashlight.OverrideMaterial = new Material();
        var manager = Make("Room").AddComponent<DressingRoomLightManager>();
        manager.EndRoomFlashlight = flashlight;
        manager.DirectionalLight = manager.gameObject.AddComponent<Light>();
        manager.LightStrengthMin = 0.2f;
        manager.LightStrengthMax = 1;
        // Three candles at x -5, 0 and 5, each with an extinguish area at its own position and a
        // renderer whose colour shows its state.
        var candles = new[] { -5, 0, 5 }.Select(x =>
        {
            var candle = Make("Candle", new Vector3(x, 0, 0)).AddComponent<DressingRoomLight>();
            candle.Light = Make("Flame", Vector3.zero, candle.transform);
            candle.PlayerExtinguishArea = Make("Area", new Vector3(x, 0, 0), candle.transform).AddComponent<BoxCollider>();
            candle.PlayerExtinguishArea.gameObject.AddComponent<MeshRenderer>();
            candle.ExtinguishSFX = "Puff";
            candle.LightSFX = "Match";
            return candle;
        }).ToArray();
        Activate(new[] { level.gameObject, end, manager.gameObject }.Concat(candles.Select(c => c.gameObject)).ToArray());
        Run(0.1f);
        // With all three candles lit the room is at full light: no fog, and the end guard's
        // flashlight radius is 50.
        manager.LightsChanged();
        Assert.Equal(3, manager.Lit);
        Assert.False(RenderSettings.fog);
        Assert.Equal(50, flashlight.Dyn.lightRadius);

        // The player stands on the candle at x 5 and then on the one at x 0, for 1.1 s each, so
        // two candles go out and one stays lit.
        level.Player.transform.position = new Vector3(5, 0, 0);
        Run(1.1f);
        level.Player.transform.position = new Vector3(0, 0, 0);
        Run(1.1f);
        // One of three lit gives a fraction of 1/3. That fraction sets the fog colour from EndFog
        // toward StartFog, the light intensity to 0.2 + 0.8/3 ≈ 0.467, and the flashlight radius
        // to 3 + 47/3 ≈ 18.67.
        Assert.Equal(1, manager.Lit);
        Assert.True(RenderSettings.fog);
        Assert.Equal(Color.Lerp(manager.EndFog, manager.StartFog, 1 / 3f), RenderSettings.fogColor);
        Assert.Equal(Mathf.Lerp(0.2f, 1, 1 / 3f), manager.DirectionalLight.intensity, 4);
        Assert.Equal(Mathf.Lerp(3, 50, 1 / 3f), flashlight.Dyn.lightRadius, 3);
        // The middle candle, now out, is silent and its area renderer has turned black.
        Assert.Equal(0, candles[1].audio.volume, 3);
        Assert.Equal(new Color32(0, 0, 0, 255), candles[1].PlayerExtinguishArea.renderer.material.color);
        Assert.Contains("Sound: Puff", Log.ToString());

        // The player goes back to the start before relighting, so the middle candle isn't put out
        // again. 1.6 s later two candles are lit and its audio is back at 0.3.
        level.Player.transform.position = new Vector3(0, 0, -9);
        candles[1].LightCandle();
        Run(1.6f);
        Assert.Equal(2, manager.Lit);
        Assert.Equal(0.3f, candles[1].audio.volume, 3);
        Assert.Contains("Sound: Match", Log.ToString());
        // FullLight clears the fog and deactivates the manager's own GameObject.
        manager.FullLight();
        Assert.False(RenderSettings.fog);
        Assert.False(manager.gameObject.activeSelf);
    }

    [Fact]
    public void InnStagesRunFromFiresToWindowsToUpstairs()
    {
        var subtitles = MakeSubtitles();
        var level = MakeLevel(new Vector3(0, 0, -9));
        var inn = Make("Inn").AddComponent<InnManager>();
        inn.FireplaceDownstairs = Make("Downstairs");
        inn.FireplaceUpstairs = Make("Upstairs");
        inn.FloorOneExtras = Make("Floor One");
        inn.FloorTwoExtras = Make("Floor Two");
        var fire = Make("Fireplace", Vector3.zero, inn.FireplaceUpstairs.transform).AddComponent<Fireplace>();
        fire.MasterFireplace = fire;
        fire.FireObject = Make("Fire", Vector3.zero, fire.transform);
        fire.SlotDisplayRenderer = fire.gameObject.AddComponent<MeshRenderer>();
        inn.SequenceUpstairs = Make("Upstairs Sequence").AddComponent<USSequencer>();
        var window = Make("Window", new Vector3(5, 0, 0)).AddComponent<InnWindow>();
        window.CloseCollider = window.gameObject.AddComponent<BoxCollider>();
        window.Left = Make("Left", Vector3.zero, window.transform).transform;
        window.Right = Make("Right", Vector3.zero, window.transform).transform;
        window.Left.localEulerAngles = new Vector3(0, 90, 0);
        window.Flashlight = Make("Window Guard", new Vector3(5, 0, 3), window.transform).AddComponent<EnemyFlashlight>();
        window.Flashlight.OverrideMaterial = new Material();
        Activate(subtitles.gameObject, level.gameObject, inn.gameObject, inn.FireplaceDownstairs, inn.FireplaceUpstairs, inn.FloorOneExtras, inn.FloorTwoExtras, inn.SequenceUpstairs.gameObject, window.gameObject);
        // At start the window guard is hidden, the floor two extras are off, and the upstairs
        // fireplace and its fire are disabled.
        Run(0.1f);
        Assert.False(window.Flashlight.gameObject.activeSelf);
        Assert.False(inn.FloorTwoExtras.activeSelf);
        Assert.False(fire.enabled);
        Assert.False(fire.FireObject.activeSelf);

        // LevelOneComplete shows the window hint, lets the window close and turns fog on.
        inn.LevelOneComplete();
        Assert.Equal("Hint: Guards are coming - close the windows!", subtitles.Display.text);
        Assert.True(window.CanClose);
        Assert.True(RenderSettings.fog);
        Run(0.5f);
        // After 0.5 s the next knock is more than 7 s away. The flashlight radius follows a 10 s
        // ping-pong of time offset by 5, smoothed between 0 and 15.
        Assert.True(window.NextTimeNoise > Time.time + 7);
        Assert.Equal(Mathf.SmoothStep(0, 15, Mathf.PingPong(Time.time + 5, 10) / 10), window.Flashlight.Dyn.lightRadius, 1);
        // Pulling NextTimeNoise to 0.1 s ahead makes the knocking sound play within the next 0.2
        // s.
        window.NextTimeNoise = Time.time + 0.1f;
        Run(0.2f);
        Assert.Contains("Sound: Guards Knocking", Log.ToString());

        // Stepping onto the window at x 5 closes it: Left's 90° y rotation returns to 0 and the
        // shutter sound plays. Level two then completes, which swaps the floor extras, lights the
        // upstairs fire, sets the static CameraRailHook.Disabled and starts the upstairs sequence.
        level.Player.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        Assert.False(window.Open);
        Assert.Equal(0, window.Left.localEulerAngles.y, 3);
        Assert.Contains("Sound: Shutter Close", Log.ToString());
        Assert.True(inn.LevelTwoDone);
        Assert.True(inn.FloorTwoExtras.activeSelf && !inn.FloorOneExtras.activeSelf);
        Assert.True(fire.enabled && fire.FireObject.activeSelf);
        Assert.True(CameraRailHook.Disabled);
        Assert.True(inn.SequenceUpstairs.IsPlaying);

        // One step after LevelThreeComplete, the cut-scene movie is logged and the loaded level
        // index is 1.
        inn.LevelThreeComplete();
        Engine.Step(1 / 30f);
        Assert.Contains("Movie: CityRun_CutScenes_4.mp4", Log.ToString());
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void BedlamShutterOpensForAPlayerWhoStaysInTheZone()
    {
        var level = MakeLevel(new Vector3(0, 0, -9));
        var shutter = Make("Shutter").AddComponent<BedlamShutter>();
        shutter.PlayerUnlockZone = Make("Zone").AddComponent<BoxCollider>();
        shutter.Lightbeam = Make("Beam");
        shutter.LB2 = Make("Beam 2");
        shutter.LB2.AddComponent<MovingPlatform>().PairedCollider = Make("Beam 2D").AddComponent<PolygonCollider2D>();
        shutter.Shutter = shutter.gameObject.AddComponent<MeshRenderer>();
        shutter.OpenMaterial = new Material();
        shutter.CloseMaterial = new Material();
        // CloseAtStart applies the close material and hides both beams and the paired 2D collider.
        shutter.CloseAtStart = true;
        Activate(level.gameObject, shutter.gameObject, shutter.PlayerUnlockZone.gameObject, shutter.Lightbeam, shutter.LB2);
        Run(0.1f);
        Assert.Same(shutter.CloseMaterial, shutter.Shutter.sharedMaterial);
        Assert.False(shutter.Lightbeam.activeSelf);
        Assert.False(shutter.LB2.GetComponent<MovingPlatform>().PairedCollider.enabled);

        // One second in the zone, then 1.5 s away, must not open the shutter.
        level.Player.transform.position = Vector3.zero;
        Run(1);
        level.Player.transform.position = new Vector3(0, 0, -9);
        Run(1.5f);
        Assert.False(shutter.Open);

        // On a second entry the player's movement is locked within 0.5 s. After 2.1 s of unbroken
        // stay the shutter is open, the beams and 2D collider are on, and the open material shows.
        level.Player.transform.position = Vector3.zero;
        Run(0.5f);
        Assert.True(level.Player.GetComponent<PlayerNavMeshController>().LockUntil > Time.time);
        Run(1.6f);
        Assert.True(shutter.Open);
        Assert.True(shutter.Lightbeam.activeSelf && shutter.LB2.activeSelf);
        Assert.True(shutter.LB2.GetComponent<MovingPlatform>().PairedCollider.enabled);
        Assert.Same(shutter.OpenMaterial, shutter.Shutter.sharedMaterial);
    }

    [Fact]
    public void SwitchesActWhenClickedCloseEnough()
    {
        MakeCamera(new Vector3(0, 12, -2), new Vector3(60, 0, 0));
        var subtitles = MakeSubtitles();
        // The player starts at z 9, one unit from the lever.
        var level = MakeLevel(new Vector3(0, 0, 9));
        var lever = Make("Lever", new Vector3(0, 0, 10));
        lever.AddComponent<BoxCollider>();
        var generic = lever.AddComponent<SwitchGeneric>();
        generic.RevertsAfterTime = true;
        generic.RevertTime = 1;
        generic.FlipRotation = true;
        int done = 0, undone = 0;
        generic.Action.AddListener(() => done++);
        generic.UndoAction.AddListener(() => undone++);
        var door = Make("Door");
        var toggle = Make("Toggle", new Vector3(5, 0, 10));
        toggle.AddComponent<BoxCollider>();
        toggle.AddComponent<SwitchToggleDoor>().Target = door;
        Activate(subtitles.gameObject, level.gameObject, lever, door, toggle);
        Run(0.1f);

        // Two clicks fire the action only once and flip the lever 180° about y. After RevertTime 1
        // s the undo fires and the rotation returns to 0.
        Click(lever.transform.position);
        Click(lever.transform.position);
        Assert.Equal(1, done);
        Assert.Equal(180, lever.transform.eulerAngles.y, 2);
        Run(1.1f);
        Assert.Equal(1, undone);
        Assert.Equal(0, lever.transform.eulerAngles.y, 2);

        // With OneTime set and no revert, two more clicks raise the count by only one.
        generic.OneTime = true;
        generic.RevertsAfterTime = false;
        Click(lever.transform.position);
        Click(lever.transform.position);
        Assert.Equal(2, done);

        // From z 0 the player is 10 units from the lever. Clicks there don't fire the action, the
        // subtitle asks to get closer, and the Closer sound is logged only once for both clicks.
        level.Player.transform.position = new Vector3(0, 0, 0);
        generic.OneTime = false;
        Click(lever.transform.position);
        Click(lever.transform.position);
        Assert.Equal(2, done);
        Assert.Equal("Willa: I must get closer", subtitles.Display.text);
        Assert.Single(Log.ToString().Split('\n'), l => l.StartsWith("Sound: Closer"));

        // Each click on the toggle flips the door's active state.
        Click(toggle.transform.position);
        Assert.False(door.activeSelf);
        Click(toggle.transform.position);
        Assert.True(door.activeSelf);
    }
}
