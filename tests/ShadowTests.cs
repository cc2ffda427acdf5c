/*
 * Covers mirroring 3D colliders into 2D for shadows, and cone cutting. A level with
 * ForceConeManager builds a Colliders2D root whose children mirror colliders tagged Collision onto
 * the x–z plane. ConeCutRenderer gathers angles around boxes near the cone, and ConeCutSquare
 * intersects a segment with a box outline. ProbeRenderer copies ImportantAngles into an array so a
 * test can count the angles from one Render call.
 */
using System;
using System.Linq;
using JaltaVan.Shared;
using UnityEngine;
using Xunit;

class ProbeRenderer : ConeCutRenderer
{
    public float[] Angles { get { return ImportantAngles.ToArray(); } }
}

public class ShadowTests : Level
{
    /// <summary>
    /// Single throws unless exactly one GameObject named Colliders2D exists.
    /// </summary>
    static GameObject Colliders2D()
    {
        return GameObject.FindObjectsOfType<GameObject>().Single(g => g.name == "Colliders2D");
    }

    [Fact]
    public void ConeManagerMirrorsCollisionCollidersIn2D()
    {
        var crate = Make("Crate", new Vector3(3, 4, 7));
        crate.tag = "Collision";
        crate.transform.eulerAngles = new Vector3(0, 90, 0);
        // The crate is turned 90° about y with a 2 by 4 footprint in x and z. Its mirrored polygon
        // must be a 4 by 2 rectangle centred on its own origin.
        crate.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        var blocking = crate.AddComponent<BlockingPlatform>();
        var moving = crate.AddComponent<MovingPlatform>();
        var pillar = Make("Pillar", new Vector3(-2, 0, 1));
        pillar.tag = "Collision";
        pillar.transform.localScale = new Vector3(2, 2, 2);
        pillar.AddComponent<CapsuleCollider>();
        var floor = Make("Floor");
        floor.AddComponent<BoxCollider>();
        var level = MakeLevel();
        level.ForceConeManager = true;
        Activate(crate, pillar, floor, level.gameObject);
        Run(0.1f);

        var root = Colliders2D();
        Assert.Equal(LayerMask.NameToLayer("ShadowLayer"), root.layer);
        Assert.Equal(3, root.transform.children.Count);
        Assert.IsType<CircleCollider2D>(level.Player.GetComponent<MovingPlatform>().PairedCollider);
        var poly = (PolygonCollider2D)blocking.PairedCollider;
        Assert.Same(poly, moving.PairedCollider);
        var path = poly.GetPath(0).Select(v => new Vector3(v.x, v.y, 0)).ToArray();
        AssertNear(new Vector3(-2, -1, 0), path[0]);
        AssertNear(new Vector3(2, -1, 0), path[1]);
        AssertNear(new Vector3(2, 1, 0), path[2]);
        AssertNear(new Vector3(-2, 1, 0), path[3]);
        // The pillar's capsule, scaled by 2, mirrors to a circle of radius 1, picked out by radius
        // over 0.5. Its 2D y of 1 comes from the pillar's z.
        var circle = root.GetComponentsInChildren<CircleCollider2D>().Single(c => c.radius > 0.5f);
        Assert.Equal(1, circle.radius);
        AssertNear(new Vector3(-2, 1, 0), circle.transform.position);

        // Moving the crate to (5,3.5,9) puts the polygon at (5,9): the 3D z becomes the 2D y, and
        // the 90° y rotation becomes 90° about z. The polygon stays disabled at y 3.5 but turns
        // back on once the crate drops to y 2.9, while direct toggles still switch it at once.
        crate.transform.position = new Vector3(5, 3.5f, 9);
        moving.ToggleOff();
        Run(0.1f);
        AssertNear(new Vector3(5, 9, 0), poly.transform.position);
        Assert.Equal(90, poly.transform.eulerAngles.z, 2);
        Assert.False(poly.enabled);
        crate.transform.position = new Vector3(5, 2.9f, 9);
        Run(0.1f);
        Assert.True(poly.enabled);
        moving.ToggleOff();
        Assert.False(poly.enabled);
        moving.ToggleOn();
        Assert.True(poly.enabled);
    }

    [Fact]
    public void ConeCutRendererGathersNearbyCornerAndCrossingAngles()
    {
        var near = Make("Near", new Vector3(1.5f, 0, 0));
        near.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1, 0.5f);
        var crossing = Make("Crossing", new Vector3(1.8f, 0, 3));
        crossing.AddComponent<BoxCollider>();
        var cone = Make("Cone", new Vector3(1, 0, 0)).AddComponent<ProbeRenderer>();
        Activate(near, crossing, cone.gameObject);
        Run(0.1f);
        // Both boxes go into the shared DB, and each mirrors to a BoxCollider2D with its own x
        // size, 0.5 and 1.
        Assert.Equal(2, ConeCutRenderer.DB.Boxes.Length);
        Assert.Equal(new[] { 0.5f, 1 }, Colliders2D().GetComponentsInChildren<BoxCollider2D>().Select(b => b.size.x));

        // From (1,0,0), 8 angles are gathered. -45° matches the near box's corner at (1.25,-0.25)
        // in x and z, an offset of (0.25,-0.25). Moved to (1,0,3), the cone gathers 6.
        cone.Render();
        Assert.Equal(8, cone.Angles.Length);
        Assert.Contains(cone.Angles, a => Math.Abs(a + 45) < 0.01f);

        cone.transform.position = new Vector3(1, 0, 3);
        cone.Render();
        Assert.Equal(6, cone.Angles.Length);
        Assert.Contains(cone.Angles, a => Math.Abs(a - 30) < 0.01f);
    }

    [Fact]
    public void ConeCutSquareFindsTheFirstEdgeASegmentCrosses()
    {
        var box = Make("Box");
        var collider = box.AddComponent<BoxCollider>();
        collider.size = new Vector3(2, 1, 2);
        // A 2 by 2 footprint in x and z gives a square from -1 to 1 in 2D.
        var square = new ConeCutSquare(collider);
        Vector2 where;

        // Along y 0.5 from x -5, the segment first meets the edge at x -1. Coming down x 0.5 from
        // y 5, it meets the top edge at y 1. A line at y 3 misses, and where is left at zero.
        Assert.True(square.IsBlocked(new Vector2(-5, 0.5f), new Vector2(5, 0.5f), out where));
        AssertNear(new Vector3(-1, 0.5f, 0), where);
        Assert.True(square.IsBlocked(new Vector2(0.5f, 5), new Vector2(0.5f, 0), out where));
        AssertNear(new Vector3(0.5f, 1, 0), where);
        Assert.False(square.IsBlocked(new Vector2(-5, 3), new Vector2(5, 3), out where));
        AssertNear(Vector3.zero, where);
    }

    [Fact]
    public void SharedHelpersAnswerAsWritten()
    {
        // The test assembly's own file must exist and a made-up path must not. OpenFactory reports
        // it can't open here, and CreateOpen throws.
        var io = new IOHelper();
        Assert.True(io.FileExists(typeof(Level).Assembly.Location));
        Assert.False(io.FileExists("/no/such/file"));
        Assert.False(OpenFactory.PlatformCanOpen());
        Assert.Throws<Exception>(() => OpenFactory.CreateOpen());
    }
}
