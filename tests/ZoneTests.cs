/*
 * Checks zone scripts against the player. Box adds a 2 by 2 by 2 BoxCollider, solid unless trigger
 * is asked for, and the tests move the player by WarpPlayer or its transform, then step time so
 * the zones react. The cases are a fall-off pit, a plank that falls once it's left, a generic zone
 * with a delayed startup and once-only entry, and capturing the player onto a hook or an animated
 * hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZoneTests : Level
{
    static GameObject Box(string name, Vector3 at, bool trigger = false)
    {
        var go = Make(name, at);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    [Fact]
    public void FallOffKillsAPlayerInsideUnlessInvincible()
    {
        MakeCamera(Vector3.zero, Vector3.zero);
        var level = MakeLevel(new Vector3(0, 0, 5));
        var pit = Box("Pit", Vector3.zero);
        pit.AddComponent<FallOff>();
        Activate(level.gameObject, pit);
        Run(0.1f);
        Assert.False(level.Invincible);

        // Warping into the pit at the origin kills the player within one step: the level turns
        // invincible and a Fall Death Willa clone appears.
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(Vector3.zero);
        Engine.Step(1 / 30f);
        Assert.True(level.Invincible);
        Assert.Contains(GameObject.FindObjectsOfType<GameObject>(), g => g.name == "Fall Death Willa(Clone)");
    }

    [Fact]
    public void FallWhenLeaveClicksAndLocksOnStepThenFallsAfter()
    {
        var level = MakeLevel();
        var plank = Box("Plank", Vector3.zero);
        plank.AddComponent<Animator>().enabled = false;
        plank.AddComponent<FallWhenLeave>();
        Activate(level.gameObject, plank);
        // The player starts on the plank, so the first step brings a click sound and a movement
        // lock while the animator stays off.
        Engine.Step(1 / 30f);
        Assert.Contains("Sound: Click", Log.ToString());
        Assert.True(level.Player.GetComponent<PlayerNavMeshController>().LockUntil > Time.time);
        Assert.False(plank.GetComponent<Animator>().enabled);

        // Warping 5 units away leaves the plank's 2-unit box, and the next step enables its
        // animator.
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(0, 0, 5));
        Engine.Step(1 / 30f);
        Assert.True(plank.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void GenericZoneFiresOnEntryOnceOrAfterItsDelay()
    {
        var level = MakeLevel();
        var zone = Box("Zone", new Vector3(0, 1, 5), true).AddComponent<GenericZone>();
        zone.OnlyOnce = true;
        var startup = Make("Startup").AddComponent<GenericZone>();
        startup.StartOnStartup = true;
        startup.Delay = 1;
        int entered = 0, started = 0;
        zone.OnEnter.AddListener(() => entered++);
        startup.OnEnter.AddListener(() => started++);
        Activate(level.gameObject, zone.gameObject, startup.gameObject);
        var controller = level.Player.GetComponent<PlayerNavMeshController>();
        // The startup zone fires after its 1 s Delay: not by 0.9 s, and once by 1.1 s.
        Run(0.9f);
        Assert.Equal(0, started);
        Run(0.2f);
        Assert.Equal(1, started);

        // The player enters the trigger at z 5, leaves, and enters again; OnlyOnce keeps the count
        // at 1.
        controller.WarpPlayer(new Vector3(0, 0, 5));
        Run(0.1f);
        controller.WarpPlayer(Vector3.zero);
        Run(0.1f);
        controller.WarpPlayer(new Vector3(0, 0, 5));
        Run(0.1f);
        Assert.Equal(1, entered);
    }

    [Fact]
    public void CapturesHookThePlayerAndAnimateReleaseLetsItGo()
    {
        var level = MakeLevel();
        var hook = Make("Hook", new Vector3(0, 2, 0));
        var release = Make("Grabber").AddComponent<CapturePlayerAnimateRelease>();
        release.EnterZone = Box("Grab Zone", new Vector3(0, 0, 5)).GetComponent<BoxCollider>();
        release.Animator = release.gameObject.AddComponent<Animator>();
        release.AnimatorTrigger = "Grab";
        release.SetTransform = Make("Hand", new Vector3(0, 1, 6), release.transform).transform;
        release.MovementTime = 1;
        release.PlayAudio = true;
        release.gameObject.AddComponent<AudioSource>();
        Activate(level.gameObject, hook, release.gameObject, release.EnterZone.gameObject);
        var player = level.Player;
        Run(0.1f);

        // Capture parents the player to the hook and disables both its controller and its
        // NavMeshAgent. The test then detaches the player for the next case.
        hook.AddComponent<CapturePlayerAndHookToObject>().Capture();
        Assert.Equal(hook.transform, player.transform.parent);
        Assert.False(player.GetComponent<PlayerNavMeshController>().enabled);
        Assert.False(player.GetComponent<NavMeshAgent>().enabled);
        player.transform.parent = null;

        // Standing in the grab zone isn't enough; the release waits for MarkFirable, then sets the
        // Grab trigger, parents the player to the hand and plays audio.
        player.transform.position = new Vector3(0, 0, 5);
        Run(0.1f);
        Assert.Null(player.transform.parent);
        release.MarkFirable();
        Run(0.1f);
        Assert.True(release.Animator.GetBool("Grab"));
        Assert.Equal(release.SetTransform, player.transform.parent);
        Assert.True(release.audio.isPlaying);
        // Parented at (0,0,5) under the hand at (0,1,6), the player keeps a local offset of
        // (0,-1,-1). Moving the hand to (0,0,8) carries the player to (0,-1,7). After the 1 s
        // MovementTime the player is released there with its controls re-enabled.
        release.SetTransform.position = new Vector3(0, 0, 8);
        Run(1);
        Assert.Null(player.transform.parent);
        Assert.True(player.GetComponent<PlayerNavMeshController>().enabled);
        Assert.True(player.GetComponent<NavMeshAgent>().enabled);
        AssertNear(new Vector3(0, -1, 7), player.transform.position);
    }
}
