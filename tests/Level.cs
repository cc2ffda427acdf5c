using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in has one scene and one clock: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh, empty level, built as a scene load would build it.
/// </summary>
public abstract class Level
{
    protected readonly StringWriter Log = new StringWriter();

    protected Level()
    {
        Engine.Reset();
        CameraRailHook.Disabled = false;
        ConeCutRenderer.DB = null;
        Console.SetOut(Log);
    }

    /// <summary>An object of the level; roots start inactive until Activate.</summary>
    protected static GameObject Make(string name, Vector3 position = default(Vector3), Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    protected static void Activate(params GameObject[] roots)
    {
        Engine.ActivateRoots(roots);
    }

    /// <summary>Walkable ground with its top at y 0, and a camera looking down on it.</summary>
    protected static GameObject MakeGround()
    {
        var ground = Make("Ground", new Vector3(0, -0.5f, 0));
        ground.layer = LayerMask.NameToLayer("Walkable");
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        Activate(ground);
        MakeCamera(new Vector3(0, 10, -8), new Vector3(40, 0, 0));
        return ground;
    }

    /// <summary>The level's subtitle display, active.</summary>
    internal static SubtitleManager MakeSubtitles()
    {
        var subtitles = Make("Subtitles").AddComponent<SubtitleManager>();
        subtitles.Display = subtitles.gameObject.AddComponent<UnityEngine.UI.Text>();
        subtitles.Background = Make("Background", Vector3.zero, subtitles.transform);
        Activate(subtitles.gameObject);
        return subtitles;
    }

    protected static void Run(float seconds) { Engine.Run(seconds); }

    protected static Camera MakeCamera(Vector3 position, Vector3 euler)
    {
        var go = Make("Main Camera", position);
        go.tag = "MainCamera";
        go.transform.eulerAngles = euler;
        Activate(go);
        return go.AddComponent<Camera>();
    }

    /// <summary>Presses and releases the left button over a world point, one frame each.</summary>
    protected static void Click(Vector3 world)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        Input.SetMouseButton(0, true);
        Engine.Step(1 / 30f);
        Input.SetMouseButton(0, false);
        Engine.Step(1 / 30f);
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step(1 / 30f);
        Input.SetKey(key, false);
        Engine.Step(1 / 30f);
    }

    /// <summary>A level's LevelSetup, still inactive, with a walking player, as every playable level has.</summary>
    internal static LevelSetup MakeLevel(Vector3 playerAt = default(Vector3))
    {
        var player = Make("willa", playerAt);
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        var controller = player.AddComponent<PlayerNavMeshController>();
        controller.MarkerMoveObject = Make("Marker", new Vector3(0, -50, 0));
        controller.Animator = player.AddComponent<Animator>();
        var level = Make("Level").AddComponent<LevelSetup>();
        level.Player = player;
        Activate(player, controller.MarkerMoveObject);
        return level;
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " but was " + actual);
    }
}
