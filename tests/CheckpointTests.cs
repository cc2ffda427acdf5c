/*
 * Checks that walking into a checkpoint trigger records the scene. LoadCheckpoint is then expected
 * to put both the player and a resettable statue back where they were at that moment.
 */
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

        // The warp target (0,0,4.8) lies inside the trigger at (0,1,5). That warp point, not the
        // zone's centre, is the position the reload is expected to restore.
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(0, 0, 4.8f));
        Run(0.1f);
        Assert.Contains("Checkpoint reached", Log.ToString());
        // The statue and the player are moved away after the save, so the reload has something to
        // undo.
        statue.transform.position = new Vector3(9, 9, 9);
        statue.transform.eulerAngles = new Vector3(0, 90, 0);
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(7, 0, 7));

        level.LoadCheckpoint();
        AssertNear(new Vector3(0, 0, 4.8f), level.Player.transform.position);
        AssertNear(new Vector3(2, 0, 2), statue.transform.position);
        Assert.Equal(0, statue.transform.eulerAngles.y, 3);
    }
}
