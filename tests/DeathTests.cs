/*
 * Checks the game-over flow: the death prefab chosen by method or by override, the camera switched
 * to the death layer and back, the checkpoint reload, and a hard reset that reloads the level.
 * Find looks objects up by name among all live GameObjects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeathTests : Level
{
    /// <summary>
    /// SingleOrDefault returns null when no object has the name and throws when more than one has
    /// it, so each lookup also asserts that there is at most one match.
    /// </summary>
    static GameObject Find(string name)
    {
        return GameObject.FindObjectsOfType<GameObject>().SingleOrDefault(g => g.name == name);
    }

    [Fact]
    public void DeathShowsTheDeathCameraThenReloadsTheCheckpoint()
    {
        var cam = MakeCamera(new Vector3(0, 10, -8), new Vector3(40, 0, 0));
        var hint = Make("Hint");
        var button = hint.AddComponent<Button>();
        hint.AddComponent<HintButton>();
        button.interactable = false;
        var level = MakeLevel();
        Activate(hint, level.gameObject);
        Run(0.1f);
        level.Player.GetComponent<PlayerNavMeshController>().WarpPlayer(new Vector3(3, 0, 3));

        level.GameOver(LevelSetup.DeathMethod.Capture);
        // A single 1/30 s step shows the state right after game over, before any further time
        // passes.
        Engine.Step(1 / 30f);
        Assert.True(level.Invincible);
        Assert.True(button.interactable);
        Assert.True(CameraRailHook.Disabled);
        // LayerMask.GetMask sets bit n for each named layer found at index n in TagManager.asset
        // and skips unknown names.
        Assert.Equal(LayerMask.GetMask("DeathVisible"), cam.cullingMask);
        Assert.Equal(CameraClearFlags.Color, cam.clearFlags);
        var death = Find("Capture Willa(Clone)");
        AssertNear(new Vector3(3, 0, 3), death.transform.position);
        Run(0.4f);
        AssertNear(death.transform.FindChild("Camera").position, cam.transform.position);

        Run(5);
        // After 5 more seconds the death object is expected to be destroyed, and a destroyed Unity
        // object converts to false. A culling mask of -1 has every bit set, so all layers show
        // again.
        Assert.False(death);
        Assert.Equal(-1, cam.cullingMask);
        Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags);
        AssertNear(Vector3.zero, level.Player.transform.position);
        // Invincibility and the rail lock are expected to outlast the reload by less than 0.3 s.
        Run(0.3f);
        Assert.False(level.Invincible);
        Assert.False(CameraRailHook.Disabled);
    }

    [Fact]
    public void DeathPrefabFollowsTheMethodOrTheOverride()
    {
        MakeCamera(Vector3.zero, Vector3.zero);
        var level = MakeLevel();
        Activate(level.gameObject);
        Run(0.1f);
        // Each GameOver call is expected to spawn its own prefab. The override, which has a Camera
        // child, replaces the capture prefab.
        level.GameOver(LevelSetup.DeathMethod.Hit);
        level.GameOver(LevelSetup.DeathMethod.Fall);
        var custom = Make("Custom Death");
        Make("Camera", Vector3.zero, custom.transform);
        Activate(custom);
        level.OverrideDeathBling = custom;
        level.GameOver(LevelSetup.DeathMethod.Capture);
        Engine.Step(1 / 30f);
        Assert.NotNull(Find("Violence Willa(Clone)"));
        Assert.NotNull(Find("Fall Death Willa(Clone)"));
        Assert.NotNull(Find("Custom Death(Clone)"));
    }

    [Fact]
    public void HardResetLevelReloadsTheLevel()
    {
        MakeCamera(Vector3.zero, Vector3.zero);
        // LoadLevel by name logs "Loading level Farm" and leaves the scene to be cleared at the
        // end of the frame. One step is therefore expected to leave no GameObjects.
        Application.loadedLevelName = "Farm";
        var level = MakeLevel();
        level.HardResetLevel = true;
        Activate(level.gameObject);
        Run(0.1f);
        level.GameOver(LevelSetup.DeathMethod.Fall);
        Engine.Step(1 / 30f);
        Assert.Contains("Loading level Farm", Log.ToString());
        Assert.Empty(GameObject.FindObjectsOfType<GameObject>());
    }
}
