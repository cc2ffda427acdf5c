using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Level
{
    [Fact]
    public void ClickOnWalkableGroundWalksThePlayerThereAndPlacesTheMarker()
    {
        var ground = Make("Ground", new Vector3(0, -0.5f, 0));
        ground.layer = LayerMask.NameToLayer("Walkable");
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        Activate(ground);
        MakeCamera(new Vector3(0, 10, -8), new Vector3(40, 0, 0));
        var level = MakeLevel();
        Run(0.1f);

        Click(new Vector3(2, 0, 5));
        var marker = GameObject.FindObjectsOfType<GameObject>().Single(g => g.name == "Marker(Clone)");
        AssertNear(new Vector3(2, 0, 5), marker.transform.position, 0.05f);
        Run(3);

        AssertNear(new Vector3(2, 0, 5), level.Player.transform.position, 0.05f);
        Assert.Contains("Sound: Footsteps", Log.ToString());
        Assert.False(marker);
    }
}
