using System.Linq;
using UnityEngine;
using Xunit;

public class CheckpointTests : Level
{
    [Fact]
    public void CheckpointZoneSavesAndLoadRestoresEveryCheckpointObject()
    {
        var level = MakeLevel();
        var zone = Make("Checkpoint", new Vector3(0, 1, 5));
        var box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        zone.AddComponent<Checkpoint>();
        var statue = Make("Statue", new Vector3(2, 0, 2)).AddComponent<ResetPositionRotationAnimation>();
        Activate(level.gameObject, zone, statue.gameObject);
        Run(0.1f);

        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(0, 0, 4.8f));
        Run(0.1f);
        Assert.Contains("Checkpoint reached", Log.ToString());
        statue.transform.position = new Vector3(9, 9, 9);
        statue.transform.eulerAngles = new Vector3(0, 90, 0);
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(7, 0, 7));

        level.LoadCheckpoint();
        AssertNear(new Vector3(0, 0, 4.8f), level.Player.transform.position);
        AssertNear(new Vector3(2, 0, 2), statue.transform.position);
        Assert.Equal(0, statue.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void CarryingPatrollerStartsAgainFromTheRestoredTakenFlags()
    {
        var level = MakeLevel();
        var guard = Make("Guard", new Vector3(0, 0, 0));
        guard.AddComponent<NavMeshAgent>();
        guard.AddComponent<Animator>();
        var carrier = guard.AddComponent<AttachThenDropPatroller>();
        carrier.NodeToAttachTo = Make("Hand", new Vector3(0, 1, 0), guard.transform).transform;
        carrier.HomePosition = Make("Home", new Vector3(-5, 0, 0)).transform;
        var crate = Make("Crate", new Vector3(4, 0, 0)).AddComponent<AttachThenDropTarget>();
        crate.Destination = Make("Drop", new Vector3(4, 0, 8)).transform;
        Activate(level.gameObject, guard, carrier.HomePosition.gameObject, crate.gameObject, crate.Destination.gameObject);
        Run(0.1f);
        Run(2);
        Assert.True(crate.Taken);
        Assert.Equal(carrier.NodeToAttachTo, crate.transform.parent);

        level.LoadCheckpoint();
        Assert.Null(crate.transform.parent);
        AssertNear(new Vector3(4, 0, 0), crate.transform.position);
        Run(12);
        AssertNear(new Vector3(4, 0, 8), crate.transform.position, 0.6f);
        Assert.Contains("IsPickup", guard.GetComponent<Animator>().Bools.Keys);
        AssertNear(new Vector3(-5, 0, 0), guard.transform.position, 0.1f);
    }
}
