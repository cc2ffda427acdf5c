/*
 * Checks the camera scripts against fixed scene layouts: a rail hook choosing among line, point
 * and area rails, and the followers that track a player, a camera or a moved parent. Each test
 * builds objects with the Level helpers, activates them, advances time with Run and compares the
 * resulting transforms with AssertNear.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Level
{
    /// <summary>
    /// Builds a rail whose end A is at a. When b is given, it adds end B turned to yaw 90, so it
    /// faces +x, while A keeps the default forward facing. The facing expected along a line rail
    /// therefore blends between forward and +x.
    /// </summary>
    static CameraOnRail Rail(Vector3 a, Vector3? b = null)
    {
        var rail = Make("Rail").AddComponent<CameraOnRail>();
        rail.LinearRailA = Make("A", a, rail.transform).transform;
        if (b != null)
        {
            rail.LinearRailB = Make("B", b.Value, rail.transform).transform;
            rail.LinearRailB.eulerAngles = new Vector3(0, 90, 0);
        }
        return rail;
    }

    [Fact]
    public void HookTakesTheNearestRailsPositionAndFacing()
    {
        var target = Make("Target", new Vector3(2, 0, 5));
        var line = Rail(new Vector3(0, 5, 0), new Vector3(10, 5, 0));
        line.Offset = new Vector3(0, 1, 0);
        var point = Rail(new Vector3(0, 5, 20));
        var hook = Make("Camera").AddComponent<CameraRailHook>();
        hook.Target = target.transform;
        Activate(target, line.gameObject, point.gameObject, hook.gameObject);
        // The target at (2,0,5) lies 2 units along the line rail from (0,5,0) to (10,5,0). The
        // expected position is (2,5,0) plus the (0,1,0) offset, and the expected facing is 2/10 =
        // 0.2 of the way from A's forward to B's +x.
        Run(0.1f);
        AssertNear(new Vector3(2, 6, 0), hook.transform.position);
        AssertNear(Vector3.Lerp(Vector3.forward, new Vector3(1, 0, 0), 0.2f).normalized, hook.transform.forward);

        // At (0,0,16) the point rail at (0,5,20) is about 6.4 away, while the nearest line point
        // (0,5,0) is about 16.8 away, so the camera is expected on the point rail.
        target.transform.position = new Vector3(0, 0, 16);
        Run(0.1f);
        AssertNear(new Vector3(0, 5, 20), hook.transform.position);

        // The area box sits at (0,0,30) and does not hold the target, so the point rail is
        // expected to drop out and the line rail to take over again.
        point.Area = Make("Area", new Vector3(0, 0, 30)).AddComponent<BoxCollider>();
        Run(0.1f);
        AssertNear(new Vector3(0, 6, 0), hook.transform.position);

        // The expected facing (0,-5,-4) is the direction from the point rail at (0,5,20) to the
        // target at (0,0,16).
        point.PriorityOffset = 100;
        point.Area = null;
        point.AlwaysLookAtFocus = true;
        Run(0.1f);
        AssertNear(new Vector3(0, -5, -4).normalized, hook.transform.forward);

        point.FactorDotIntoDistance = true;
        Run(0.1f);
        AssertNear(new Vector3(0, 6, 0), hook.transform.position);

        // Disabled is static, so it is shared by every hook. With it set, the hook is expected to
        // stay at (0,6,0) even though the target moved to x = 8.
        CameraRailHook.Disabled = true;
        target.transform.position = new Vector3(8, 0, 0);
        Run(0.1f);
        AssertNear(new Vector3(0, 6, 0), hook.transform.position);
    }

    [Fact]
    public void AreaRailsAndRecalculatedRailsAreUsed()
    {
        var target = Make("Target", new Vector3(20, 0, 20));
        var hook = Make("Camera").AddComponent<CameraRailHook>();
        hook.Target = target.transform;
        Activate(target, hook.gameObject);
        Run(0.1f);
        // With no rails in the scene, the hook is expected to stay at the origin.
        AssertNear(Vector3.zero, hook.transform.position);

        var area = Make("Area Rail").AddComponent<CameraOnRail>();
        area.AreaRail = Make("Box", new Vector3(10, 8, 10)).AddComponent<BoxCollider>();
        area.AreaLookTransform = Make("Look", Vector3.zero).AddComponent<BoxCollider>();
        area.AreaLookTransform.transform.eulerAngles = new Vector3(90, 0, 0);
        Activate(area.gameObject, area.AreaRail.gameObject, area.AreaLookTransform.gameObject);
        // The area rail is added after the hook was activated, so RecalculateRails is called for
        // the hook to take it into account.
        hook.RecalculateRails();
        Run(0.1f);
        // The expected position equals the target (20,0,20) clamped into a unit box centred on
        // (10,8,10): x and z become 10.5 and y becomes 7.5. The look object's 90 degree pitch
        // gives the downward facing.
        AssertNear(new Vector3(10.5f, 7.5f, 10.5f), hook.transform.position);
        AssertNear(Vector3.down, hook.transform.forward);
    }

    [Fact]
    public void FollowersTrackTheirTargets()
    {
        var cam = MakeCamera(new Vector3(15, 3, -2), new Vector3(0, 90, 0));
        var chase = Make("Chase", new Vector3(0, 7, 0)).AddComponent<ChaseCameraAxis>();
        chase.X = chase.Z = true;
        chase.Maximium = new Vector3(10, 0, 10);
        chase.Minimum = new Vector3(-10, 0, -10);
        chase.CameraOffset = new Vector3(2, 0, 0);
        chase.CameraOffsetForward = new Vector3(0, 0, 1);
        var target = Make("Player", new Vector3(4, 2, 6));
        target.transform.eulerAngles = new Vector3(10, 30, 0);
        var rain = Make("Rain").AddComponent<RainFollowCamera>();
        rain.Target = target.transform;
        rain.Rain = Make("Sheet", Vector3.zero, rain.transform).transform;
        rain.Drops = Make("Drops", new Vector3(0, 9, 0), rain.transform).transform;
        var node = Make("Node").AddComponent<FollowNodeRotation>();
        node.Target = target.transform;
        var parent = Make("Parent");
        var parallax = Make("Far", new Vector3(0, 0, 5), parent.transform).AddComponent<ParallaxElement>();
        parallax.TravelRate = new Vector3(0.5f, 0, 0);
        Activate(chase.gameObject, target, rain.gameObject, node.gameObject, parent);
        // The parent is moved after activation, so the parallax element sees a 2-unit shift in x.
        // At TravelRate 0.5 its local x is expected to become -1.
        parent.transform.position = new Vector3(2, 0, 0);
        Run(0.1f);

        // Only X and Z are enabled, so y keeps the chase object's own 7.
        AssertNear(new Vector3(13, 7, -2), chase.transform.position);
        // The rain sheet is expected to take the player's position and its yaw of 30. The drops
        // keep their height of 9 and take only the player's x and z.
        AssertNear(new Vector3(4, 2, 6), rain.Rain.position);
        Assert.Equal(30, rain.Rain.eulerAngles.y, 2);
        AssertNear(new Vector3(4, 9, 6), rain.Drops.position);
        Assert.Equal(120, node.transform.eulerAngles.y, 2);
        Assert.Equal(0, node.transform.eulerAngles.x, 2);
        AssertNear(new Vector3(-1, 0, 5), parallax.transform.localPosition);

        // With the camera disabled, the chaser is expected to switch itself off.
        cam.enabled = false;
        Run(0.1f);
        Assert.False(chase.enabled);
    }
}
