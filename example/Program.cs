// The host's part: builds one small level from the game's own classes, as a scene load would
// (roots inactive, components added, fields set, then activated), and plays it frame by frame on
// the engine stand-in with scripted clicks. Everything printed is computed by the game's code.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Every parentless object that Make creates, kept so that all of them can be activated
    /// together once the whole level is wired.
    /// </summary>
    static readonly System.Collections.Generic.List<GameObject> Roots = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// A parentless object starts inactive and is recorded in Roots. A child is left active and
    /// follows its root. Components added and fields set here therefore wait for
    /// Engine.ActivateRoots.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            Roots.Add(go);
        }
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static void Main()
    {
        Engine.Reset();

        var ground = Make("Ground", new Vector3(0, -0.5f, 0));
        // The box is 60 by 1 by 60 and centred at y -0.5, so its top face lies at y 0, the height
        // that both clicks aim at.
        ground.layer = LayerMask.NameToLayer("Walkable");
        ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);

        // The marker starts 50 units below the ground's top face.
        var marker = Make("Move Marker", new Vector3(0, -50, 0));

        // FieldOfView skips a collider named "willa" when checking for cover, so the player object
        // must keep this name.
        var player = Make("willa", Vector3.zero);
        player.AddComponent<NavMeshAgent>();
        var capsule = player.AddComponent<CapsuleCollider>();
        // The stub capsule keeps its default height 2 and radius 0.5, so with this center its box
        // spans y 0 to 2.
        capsule.center = new Vector3(0, 1, 0);
        var controller = player.AddComponent<PlayerNavMeshController>();
        controller.MarkerMoveObject = marker;
        controller.Animator = player.AddComponent<Animator>();

        var camera = Make("Main Camera", new Vector3(0, 10, -8));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera starts at (0, 10, -8), the same height and depth as both rail ends below.
        camera.AddComponent<CameraRailHook>().Target = player.transform;
        var rail = Make("Camera Rail", Vector3.zero).AddComponent<CameraOnRail>();
        // The rail ends sit at x -20 and x 20, and both are pitched 40 degrees down.
        rail.LinearRailA = Make("Rail A", new Vector3(-20, 10, -8), rail.transform).transform;
        rail.LinearRailB = Make("Rail B", new Vector3(20, 10, -8), rail.transform).transform;
        rail.LinearRailA.eulerAngles = rail.LinearRailB.eulerAngles = new Vector3(40, 0, 0);

        var level = Make("Level", Vector3.zero).AddComponent<LevelSetup>();
        level.Player = player;
        level.Playlist = "Farm Night";
        level.UseFade = true;
        level.ShowTipOnStart = true;
        level.TipString = "Tip: click the ground to walk";

        var subtitles = Make("Subtitles", Vector3.zero).AddComponent<SubtitleManager>();
        subtitles.Display = Make("Text", Vector3.zero, subtitles.transform).AddComponent<Text>();
        subtitles.Background = Make("Background", Vector3.zero, subtitles.transform);

        // The trigger box spans x -5 to 5, y 0 to 2 and z 4.5 to 5.5. A straight walk from the
        // origin to the first click at (3, 0, 6) crosses z 5 at x 2.5, inside the box.
        var checkpoint = Make("Checkpoint", new Vector3(0, 1, 5));
        var zone = checkpoint.AddComponent<BoxCollider>();
        zone.size = new Vector3(10, 2, 1);
        zone.isTrigger = true;
        checkpoint.AddComponent<Checkpoint>();

        var guard = Make("Guard", new Vector3(0, 0, 20));
        var patroller = guard.AddComponent<EnemyPatroller>();
        patroller.Agent = guard.AddComponent<NavMeshAgent>();
        patroller.Animator = guard.AddComponent<Animator>();
        // The guard starts on Post B at z 20 and patrols between z 14 and z 20, waiting half a
        // second at each post.
        patroller.Destinations = new[]
        {
            new EnemyPatroller.PatrolDestination { Destination = Make("Post A", new Vector3(0, 0, 14)).transform, WaitBeforeMoving = 0.5f,
                SoundName = "Guard Grumble", SoundSubtitle = "Guard: Quiet night...", OnlyPlaySoundOnce = true },
            new EnemyPatroller.PatrolDestination { Destination = Make("Post B", new Vector3(0, 0, 20)).transform, WaitBeforeMoving = 0.5f },
        };
        var flashlight = guard.AddComponent<EnemyFlashlight>();
        flashlight.Distance = 8;
        // The Angle is the full cone, so 60 lets the guard see up to 30 degrees to either side of
        // its forward.
        flashlight.Angle = 60;
        flashlight.GracePeriod = 1;
        flashlight.AlertAudio = "Guard Alert";
        flashlight.FoundAudio = "Guard Found";
        flashlight.OverrideMaterial = new Material { name = "Flashlight Cone" };
        flashlight.AlertLight = guard.AddComponent<Light>();
        flashlight.IdleColor = Color.white;
        flashlight.AlertColor = Color.yellow;
        flashlight.FoundColor = Color.red;

        // Activation happens only after every reference above is set, so no component runs against
        // a half-built level.
        Engine.ActivateRoots(Roots.ToArray());

        // One frame runs before the check, so a quit that the game asks for while starting is
        // caught before any scripted input.
        Engine.Step(1 / 30f);
        if (Engine.HasQuit)
        {
            Console.WriteLine("The game quit before its first frame.");
            return;
        }
        Play(4);
        Click(new Vector3(3, 0, 6));
        Play(2.5f);
        Click(new Vector3(1, 0, 12));
        Play(10);
        Console.WriteLine("After the reload the player stands at " + player.transform.position);
    }

    /// <summary>
    /// The target is projected through the main camera, so a ray from that screen point comes back
    /// to the ground point. The button is held for one frame and released on the next, so both the
    /// press and the release are seen.
    /// </summary>
    static void Click(Vector3 target)
    {
        Console.WriteLine("Click on the ground at " + target);
        Input.mousePosition = Camera.main.WorldToScreenPoint(target);
        Input.SetMouseButton(0, true);
        Step();
        Input.SetMouseButton(0, false);
        Step();
    }

    /// <summary>
    /// This starts white, the guard's IdleColor, so the idle state at the start is not reported.
    /// </summary>
    static Color _lastLight = Color.white;
    static bool _dying;

    static void Play(float seconds)
    {
        // Time advances in steps of 1/30 s, so 4 seconds is about 120 frames. Float rounding can
        // add one more.
        for (float t = 0; t < seconds; t += 1 / 30f)
        {
            Step();
        }
        var player = LevelSetup.Instance.Player.transform.position;
        Console.WriteLine("Player at " + player + ", camera at " + Camera.main.transform.position);
    }

    static void Step()
    {
        Engine.Step(1 / 30f);
        // Only the guard has an EnemyFlashlight. Any colour other than red or yellow is printed as
        // idle.
        var light = GameObject.FindObjectOfType<EnemyFlashlight>().AlertLight.color;
        if (light != _lastLight)
        {
            Console.WriteLine("Guard's light: " + (light == Color.red ? "found" : light == Color.yellow ? "alert" : "idle") + " at " + Time.time.ToString("F2") + " s");
            _lastLight = light;
        }
        // Only changes in Invincible are printed, one line as it turns on and one as it turns off.
        if (LevelSetup.Instance.Invincible != _dying)
        {
            _dying = LevelSetup.Instance.Invincible;
            Console.WriteLine(_dying ? "The player is captured" : "The player can be caught again");
        }
    }
}
