/*
 * Drives guard behaviour through scripted scenes: each test builds bare game objects with Make,
 * wires their components by hand, calls Activate, advances with Run, then checks positions,
 * animator states, light colours and lines in the shared Log. Patroller and Post build the patrol
 * pieces that the first three tests share. Flashlight and Wall build the sight setup for the three
 * flashlight tests. The last two tests cover a guard that carries targets to drop points and a
 * moth that follows exit hints. Every field is set before Activate is called on the objects that
 * read it.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuardTests : Level
{
    /// <summary>
    /// Builds a guard with the agent and animator the patroller drives, and its posts in route
    /// order. Callers set any further fields and then activate the game object themselves, as every
    /// test here does.
    /// </summary>
    static EnemyPatroller Patroller(Vector3 at, params EnemyPatroller.PatrolDestination[] route)
    {
        var guard = Make("Guard", at);
        var patroller = guard.AddComponent<EnemyPatroller>();
        patroller.Agent = guard.AddComponent<NavMeshAgent>();
        patroller.Animator = guard.AddComponent<Animator>();
        patroller.Destinations = route;
        return patroller;
    }

    /// <summary>
    /// Unlike the guard, the post is activated at once. Each post gets its own new arrival event so
    /// that tests can add listeners to it. The guard waits `wait` seconds at the post before moving
    /// on, 0.5 s by default.
    /// </summary>
    static EnemyPatroller.PatrolDestination Post(Vector3 at, float wait = 0.5f)
    {
        var post = Make("Post", at);
        Activate(post);
        return new EnemyPatroller.PatrolDestination { Destination = post.transform, WaitBeforeMoving = wait, OnArrival = new UnityEngine.Events.UnityEvent() };
    }

    [Fact]
    public void PatrolWalksItsRouteAndActsOnArrival()
    {
        // The subtitles object is kept so that the subtitle shown on arrival at post a can be read
        // back.
        var subtitles = MakeSubtitles();
        var a = Post(new Vector3(4, 0, 0));
        a.AnimationStateTrigger = "Look";
        a.SoundName = "Hum";
        a.SoundSubtitle = "Guard: hm";
        a.OnlyPlaySoundOnce = true;
        a.OnArrivalWait = 0.5f;
        // Post b is 9 units from the origin, which is more than twice the distance to post a.
        var b = Post(new Vector3(0, 0, -9));
        b.WarpToDestination = true;
        int arrivals = 0;
        // The listener is on post a only, so `arrivals` counts visits to a and nothing else.
        a.OnArrival.AddListener(() => arrivals++);
        var guard = Patroller(Vector3.zero, a, b);
        Activate(guard.gameObject);

        // For the first 0.5 s the guard is still at the origin. By 1.8 s in total it has covered
        // the 4 units to a, within 0.2.
        Run(0.5f);
        AssertNear(Vector3.zero, guard.transform.position);
        Run(1.3f);
        AssertNear(new Vector3(4, 0, 0), guard.transform.position, 0.2f);
        // At post a the arrival fires once, the Look trigger drives the animator and the subtitle
        // is shown.
        Assert.Equal(1, arrivals);
        Assert.Equal("Look", guard.Animator.State);
        Assert.Equal("Guard: hm", subtitles.Display.text);
        // A further 1.1 s is shorter than the walk to a took for less than half this distance, so
        // this position depends on b's WarpToDestination.
        Run(1.1f);
        AssertNear(new Vector3(0, 0, -9), guard.transform.position);
        // After 5 more seconds the route has looped back to a for a second arrival.
        // OnlyPlaySoundOnce still keeps Hum to a single log line.
        Run(5);
        Assert.Equal(2, arrivals);
        Assert.Single(Log.ToString().Split('\n'), l => l.StartsWith("Sound: Hum"));
    }

    [Fact]
    public void PauseCheckpointsAndMovingNodesSteerThePatrol()
    {
        var a = Post(new Vector3(0, 0, 10));
        var b = Post(new Vector3(0, 0, -10));
        var guard = Patroller(Vector3.zero, a, b);
        // With NodesCanMove set, moving post a later changes where the guard ends up.
        guard.NodesCanMove = true;
        guard.StartOnceOnly = true;
        Activate(guard.gameObject);
        Run(1);
        // A snapshot taken one second in, which the end of the test loads back.
        var saved = guard.OnCheckpoint();

        // The 1 s pause sends the guard to (-3,0,0) first. After that it resumes toward post a.
        guard.PauseMovement(1, new Vector3(-3, 0, 0));
        Run(1);
        AssertNear(new Vector3(-3, 0, 0), guard.transform.position, 0.2f);
        // Post a is moved after the pause. The guard must reach the new spot, not the old
        // (0,0,10).
        a.Destination.position = new Vector3(5, 0, 10);
        Run(3.8f);
        AssertNear(new Vector3(5, 0, 10), guard.transform.position, 0.2f);

        // Setting Data1 to 1 makes the loaded checkpoint resume toward index 1, which is post b.
        saved.Data1 = 1;
        guard.LoadCheckpoint(saved);
        Assert.Equal(1, guard.CurrentDestination);
        // While StartOnceOnly is set, the guard stays at the saved position after the load instead
        // of walking on.
        Run(2);
        AssertNear(saved.Position, guard.transform.position);

        // With StartOnceOnly cleared, the same load lets the patrol restart, and the guard reaches
        // b at (0,0,-10) within 4 s.
        guard.StartOnceOnly = false;
        guard.LoadCheckpoint(saved);
        Run(4);
        AssertNear(new Vector3(0, 0, -10), guard.transform.position, 0.2f);
    }

    [Fact]
    public void NewRoutesAndFleeZonesRedirectPatrollers()
    {
        // The only original post waits 5 s. Any movement in the first seconds therefore comes from
        // the pack or the flee zone.
        var guard = Patroller(Vector3.zero, Post(new Vector3(0, 0, 10), 5));
        var pack = Make("Pack").AddComponent<EnemyPatrollerDestinationsPack>();
        // The pack's posts wait 0 s and 1 s, at (3,0,0) and (9,0,0).
        pack.Destinations = new[] { Post(new Vector3(3, 0, 0), 0), Post(new Vector3(9, 0, 0), 1) };
        var flee = Make("Flee").AddComponent<PatrollerFleeZone>();
        // The zone sits at (6,0,0), on the way from (3,0,0) to (9,0,0). Its exit is at (6,0,-8).
        flee.FleeZone = Make("Flee Zone", new Vector3(6, 0, 0)).AddComponent<BoxCollider>();
        flee.FleeToTransform = Make("Exit", new Vector3(6, 0, -8)).transform;
        flee.AnimationState = "Run";
        flee.AnimationTime = 0.5f;
        Activate(guard.gameObject, pack.gameObject, flee.gameObject, flee.FleeZone.gameObject);
        Run(0.5f);

        // Applying the pack replaces the route and restarts the guard at index 0 of the new
        // destinations.
        pack.ApplyTo(guard);
        Assert.Equal(0, guard.CurrentDestination);
        Run(1.2f);
        AssertNear(new Vector3(3, 0, 0), guard.transform.position, 0.2f);
        // Two seconds later the guard has met the flee zone: it plays Run and has moved to
        // negative z, where only the exit lies.
        Run(2);
        Assert.Equal("Run", guard.Animator.State);
        Assert.True(guard.transform.position.z < -0.5f);
    }

    /// <summary>
    /// The alert light is a child of the guard at its origin. The colours are white, yellow and red
    /// for idle, alert and found. The grace period is 1 s, and the sound names are Alert and Found.
    /// </summary>
    static EnemyFlashlight Flashlight(GameObject guard)
    {
        var flashlight = guard.AddComponent<EnemyFlashlight>();
        flashlight.OverrideMaterial = new Material();
        flashlight.AlertLight = Make("Alert Light", Vector3.zero, guard.transform).AddComponent<Light>();
        flashlight.IdleColor = Color.white;
        flashlight.AlertColor = Color.yellow;
        flashlight.FoundColor = Color.red;
        flashlight.GracePeriod = 1;
        flashlight.AlertAudio = "Alert";
        flashlight.FoundAudio = "Found";
        return flashlight;
    }

    /// <summary>A wall that blocks sight, between a guard at the origin and a player ahead of it.</summary>
    static GameObject Wall()
    {
        // The wall is 4 wide, 3 tall and 0.5 deep, centred at z 2. That puts it between an origin
        // guard and a player at z 4 or 5.5. It carries the Collision tag.
        var wall = Make("Wall", new Vector3(0, 1, 2));
        wall.tag = "Collision";
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 3, 0.5f);
        return wall;
    }

    static void MakeMasterAudio()
    {
        // Only the capture test creates this MasterAudio object.
        var audio = Make("MasterAudio");
        audio.AddComponent<MasterAudio>();
        Activate(audio);
    }

    [Fact]
    public void FlashlightAlertsFindsThenCapturesAPlayerInItsCone()
    {
        MakeCamera(new Vector3(0, 10, -8), new Vector3(40, 0, 0));
        MakeMasterAudio();
        // The player starts 4 units ahead of the guard, and no wall is in between.
        var level = MakeLevel(new Vector3(0, 0, 4));
        // The single post lies behind the guard and has a 10 s wait. Any move toward positive z
        // therefore comes from the flashlight chase.
        var guard = Patroller(Vector3.zero, Post(new Vector3(0, 0, -10), 10));
        var flashlight = Flashlight(guard.gameObject);
        Activate(level.gameObject, guard.gameObject);
        Run(0.1f);
        // At start the flashlight has created a dynamic light with radius 5 and a mesh. The alert
        // light is still white.
        var dyn = GameObject.FindObjectOfType<DynamicLight>();
        Assert.Equal(5, dyn.lightRadius);
        Assert.NotNull(dyn.lightMesh);
        Assert.Equal(Color.white, flashlight.AlertLight.color);

        // By 0.3 s the player has been seen: the light is yellow and the Alert sound is logged.
        Run(0.2f);
        Assert.Equal(Color.yellow, flashlight.AlertLight.color);
        Assert.Contains("Sound: Alert", Log.ToString());
        // The guard has moved toward the player. The dynamic light follows with the ground
        // position mapped onto its x and y, so it is checked at (x, z, 0).
        Run(0.2f);
        Assert.True(guard.transform.position.z > 0.1f);
        AssertNear(new Vector3(guard.transform.position.x, guard.transform.position.z, 0), dyn.transform.position, 0.2f);
        // Found turns the light red and logs Found. The level only turns invincible, and the
        // capture clone only appears, after a further 0.5 s.
        Run(0.3f);
        Assert.Equal(Color.red, flashlight.AlertLight.color);
        Assert.Contains("Sound: Found", Log.ToString());
        Assert.False(level.Invincible);
        Run(0.5f);
        Assert.True(level.Invincible);
        Assert.Contains(GameObject.FindObjectsOfType<GameObject>(), g => g.name == "Capture Willa(Clone)");
    }

    [Fact]
    public void WallsRangeAndInvincibilityKeepTheFlashlightIdle()
    {
        // The player stands at z 4 with the wall between it and the guard at the origin, so the
        // light stays white for a full second.
        var level = MakeLevel(new Vector3(0, 0, 4));
        var wall = Wall();
        var flashlight = Flashlight(Make("Guard"));
        Activate(level.gameObject, wall, flashlight.gameObject);
        Run(1);
        Assert.Equal(Color.white, flashlight.AlertLight.color);

        // With the wall gone, invincibility alone still keeps the light idle.
        wall.SetActive(false);
        level.Invincible = true;
        Run(1);
        Assert.Equal(Color.white, flashlight.AlertLight.color);

        level.Invincible = false;
        // A player 7 units away with range 3 is out of reach. SetRange updates the dynamic light's
        // radius at once, before any further run.
        level.Player.transform.position = new Vector3(0, 0, 7);
        flashlight.SetRange(3);
        Assert.Equal(3, flashlight.Dyn.lightRadius);
        Run(1);
        Assert.Equal(Color.white, flashlight.AlertLight.color);

        // At (1,0,-1) the player is within range 3, and the light turns to alert within 0.3 s.
        level.Player.transform.position = new Vector3(1, 0, -1);
        Run(0.3f);
        Assert.Equal(Color.yellow, flashlight.AlertLight.color);
        // Reset sets the light back to white and leaves exactly one unfinished coroutine owned by
        // the flashlight.
        flashlight.Reset();
        Assert.Single(Engine.Coroutines, c => c.owner == flashlight && !c.done);
        Assert.Equal(Color.white, flashlight.AlertLight.color);
    }

    [Fact]
    public void WithoutDynamicLightTheFieldOfViewCopiedFromTheLightSees()
    {
        // At z 5.5 the player is just inside the spot's range of 6.
        var level = MakeLevel(new Vector3(0, 0, 5.5f));
        level.FieldOfView = Make("Field Of View");
        level.FieldOfView.AddComponent<FieldOfView>().material = new Material();
        var guard = Make("Guard");
        var spot = guard.AddComponent<Light>();
        spot.spotAngle = 40;
        spot.range = 6;
        var flashlight = Flashlight(guard);
        // With the dynamic light off and CopyFromLight set, the flashlight uses a FieldOfView
        // child. Its radius and angle come from the spot's range 6 and angle 40, and the spot
        // itself is disabled.
        flashlight.UseDynLight = false;
        flashlight.CopyFromLight = true;
        Activate(level.gameObject, level.FieldOfView, guard);
        Run(0.1f);
        var fov = guard.GetComponentInChildren<FieldOfView>();
        Assert.Equal(6, fov.radius);
        Assert.Equal(40, fov.angle);
        Assert.False(spot.enabled);
        Assert.Null(GameObject.FindObjectOfType<DynamicLight>());

        Run(0.2f);
        // An alert also tints the field of view through the material's _AddColor.
        Assert.Equal(Color.yellow, flashlight.AlertLight.color);
        Assert.Equal(Color.yellow, fov.material.GetColor("_AddColor"));
        // (3,0,4) is 5 units away, which is inside the 6 radius. The return to white therefore
        // comes from the angle, about 37 degrees off the forward line.
        level.Player.transform.position = new Vector3(3, 0, 4);
        Run(1);
        Assert.Equal(Color.white, flashlight.AlertLight.color);

        // The same wall now blocks the player back at z 5.5.
        var wall = Wall();
        Activate(wall);
        level.Player.transform.position = new Vector3(0, 0, 5.5f);
        Run(1);
        Assert.Equal(Color.white, flashlight.AlertLight.color);
    }

    [Fact]
    public void CarrierDeliversEachTargetThenGoesHomeAndRestartsAfterALoad()
    {
        // The player is kept far behind at z -10.
        var level = MakeLevel(new Vector3(0, 0, -10));
        var guard = Make("Guard", new Vector3(0, 0, 0));
        guard.AddComponent<NavMeshAgent>();
        guard.AddComponent<Animator>();
        var carrier = guard.AddComponent<AttachThenDropPatroller>();
        carrier.NodeToAttachTo = Make("Hand", new Vector3(0, 1, 0), guard.transform).transform;
        carrier.FlashlightObject = Make("Flashlight", Vector3.zero, guard.transform);
        carrier.HomePosition = Make("Home", new Vector3(-5, 0, 0)).transform;
        carrier.DropSound = "Thud";
        // The crate is 4 units from the guard and goes 8 units along z. The barrel is 8 units away
        // and goes 4 units along z.
        var crate = Make("Crate", new Vector3(4, 0, 0)).AddComponent<AttachThenDropTarget>();
        crate.Destination = Make("Drop", new Vector3(4, 0, 8)).transform;
        var barrel = Make("Barrel", new Vector3(-8, 0, 0)).AddComponent<AttachThenDropTarget>();
        barrel.Destination = Make("Drop", new Vector3(-8, 0, 4)).transform;
        Activate(level.gameObject, guard, carrier.HomePosition.gameObject, crate.gameObject, crate.Destination.gameObject, barrel.gameObject, barrel.Destination.gameObject);
        // After 2 s the crate is taken and parented to the hand, the barrel is not, the flashlight
        // is hidden and the agent's speed is down to 1.
        Run(2);
        Assert.True(crate.Taken);
        Assert.False(barrel.Taken);
        Assert.Equal(carrier.NodeToAttachTo, crate.transform.parent);
        Assert.False(carrier.FlashlightObject.activeSelf);
        Assert.Equal(1, guard.GetComponent<NavMeshAgent>().speed);

        // Loading the checkpoint puts the crate back unparented at its start and restores speed
        // 3.5.
        level.LoadCheckpoint();
        Assert.Null(crate.transform.parent);
        AssertNear(new Vector3(4, 0, 0), crate.transform.position);
        Assert.Equal(3.5f, guard.GetComponent<NavMeshAgent>().speed);
        // Within 30 s both targets are at their drop points, within 0.6. The crate carves the nav
        // mesh, Thud is logged, and the guard is home with its flashlight on.
        Run(30);
        AssertNear(new Vector3(4, 0, 8), crate.transform.position, 0.6f);
        AssertNear(new Vector3(-8, 0, 4), barrel.transform.position, 0.6f);
        Assert.True(crate.GetComponent<NavMeshObstacle>().carving);
        Assert.Contains("Sound: Thud", Log.ToString());
        Assert.True(carrier.FlashlightObject.activeSelf);
        AssertNear(new Vector3(-5, 0, 0), guard.transform.position, 0.1f);
    }

    [Fact]
    public void MothHeadsForTheGroundUnderTheExitUnlessItHasNoHint()
    {
        MakeGround();
        var exit = Make("Exit", new Vector3(6, 0, 6));
        // The collider centre is raised 1 unit, so the box sits above ground level at the exit.
        exit.AddComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        var area = exit.AddComponent<NextLevelArea>();
        var moth = Make("Moth");
        moth.AddComponent<NavMeshAgent>();
        moth.AddComponent<MothHint>();
        // The copy is activated only after NoHint is set. With no hint it never leaves the origin.
        var lazy = Instantiate(moth);
        Activate(exit, moth);
        Run(5);
        AssertNear(new Vector3(6, 0, 6), moth.transform.position);

        area.NoHint = true;
        Activate(lazy);
        Run(1);
        AssertNear(Vector3.zero, lazy.transform.position);
    }

    /// <summary>
    /// Clones through Object.Instantiate and casts the result back to GameObject. The clone carries
    /// copies of the original's components.
    /// </summary>
    static GameObject Instantiate(GameObject original)
    {
        return (GameObject)Object.Instantiate(original);
    }
}
