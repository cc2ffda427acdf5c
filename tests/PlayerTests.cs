/*
 * Tests the player's click-to-walk controller and the level start-up. Each test builds ground and
 * a level, clicks or sets positions, runs the engine and checks the player's position, the marker
 * clone, player prefs, the camera fade, UI text and the loaded level. The Marker helper finds the
 * single marker clone that a click places.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Level
{
    static GameObject Marker()
    {
        // Returns null when there is no marker. SingleOrDefault throws if two markers exist, so a
        // leftover marker also fails the test.
        return GameObject.FindObjectsOfType<GameObject>().SingleOrDefault(g => g.name == "Marker(Clone)");
    }

    [Fact]
    public void ClickOnWalkableGroundWalksThePlayerThereAndPlacesTheMarker()
    {
        MakeGround();
        var level = MakeLevel();
        Activate(level.gameObject);
        Run(0.1f);

        Click(new Vector3(2, 0, 5));
        var marker = Marker();
        AssertNear(new Vector3(2, 0, 5), marker.transform.position, 0.05f);
        // The marker faces along the line from the player's start at the origin to the clicked
        // point.
        Assert.Equal(Quaternion.LookRotation(new Vector3(2, 0, 5)).eulerAngles.y, marker.transform.eulerAngles.y, 1);
        // After 3 s the player has arrived and footsteps are logged. Assert.False on the marker
        // passes once Unity has destroyed it.
        Run(3);

        AssertNear(new Vector3(2, 0, 5), level.Player.transform.position, 0.05f);
        Assert.Contains("Sound: Footsteps", Log.ToString());
        Assert.False(marker);
    }

    [Fact]
    public void BlockedLockedAndWarpedPlayersDoNotWalk()
    {
        MakeGround();
        // The blocker sits on the BlockClick layer over (-3,0,5), so a click there places no
        // marker.
        var blocker = Make("Blocker", new Vector3(-3, 1, 5));
        blocker.layer = LayerMask.NameToLayer("BlockClick");
        blocker.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var level = MakeLevel();
        Activate(blocker, level.gameObject);
        var controller = level.Player.GetComponent<PlayerNavMeshController>();
        Run(0.1f);

        Click(new Vector3(-3, 0, 5));
        Assert.Null(Marker());

        // While the player is locked for 5 s, a click does not move it.
        controller.LockPlayer(5);
        Click(new Vector3(3, 0, 5));
        Run(1);
        AssertNear(Vector3.zero, level.Player.transform.position);

        controller.LockRelease();
        Click(new Vector3(3, 0, 5));
        Assert.NotNull(Marker());
        // The warp moves the player to (0,0,-4). ClearMarker removes the marker, and the walk to
        // (3,0,5) does not resume.
        controller.WarpPlayer(new Vector3(0, 0, -4));
        controller.ClearMarker();
        Run(1);
        AssertNear(new Vector3(0, 0, -4), level.Player.transform.position);
        Assert.Null(Marker());
    }

    [Fact]
    public void LevelStartPreparesThePlayerTheLevelAndItsMusic()
    {
        // Loaded level 3 with MaxLevel 2: starting the level raises MaxLevel to 3.
        Application.loadedLevel = 3;
        PlayerPrefs.SetInt("MaxLevel", 2);
        var door = Make("Door");
        var sounds = Make("Sound Groups");
        // The sound group creator starts disabled, and the level enables it once its music starts.
        sounds.AddComponent<DarkTonic.MasterAudio.DynamicSoundGroupCreator>().enabled = false;
        var subtitles = MakeSubtitles();
        var card = Make("Title Card").AddComponent<TitleCardManager>();
        card.Card = Make("Card", Vector3.zero, card.transform);
        card.Number = card.Card.AddComponent<Text>();
        card.Name = card.Card.AddComponent<Text>();
        card.Subtitle = card.Card.AddComponent<Text>();
        card.Card.SetActive(false);
        var level = MakeLevel();
        level.DisableOnLoad = new[] { door };
        level.Playlist = "Farm";
        level.UseFade = true;
        level.FadeIn = 2;
        level.UseTitleCard = true;
        level.TitleNumber = "3";
        level.TitleName = "The Farm";
        level.ShowTipOnStart = true;
        level.TipString = "Tip: walk";
        level.ForceConeManager = true;
        Activate(door, sounds, subtitles.gameObject, card.gameObject, level.gameObject);

        // These checks hold right after Activate, before any step.
        Assert.Equal("DynamicCollisionObject", level.Player.tag);
        Assert.NotNull(level.Player.GetComponent<MovingPlatform>());
        Assert.Single(GameObject.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>());
        // After one step the door is off, the fade is nearly full, the title card is shown and a
        // Cone Manager child exists.
        Engine.Step(1 / 30f);
        Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
        Assert.False(door.activeSelf);
        Assert.True(iTween.CameraFadeAmount > 0.9f);
        Assert.True(card.Card.activeSelf);
        Assert.Equal("The Farm", card.Name.text);
        Assert.Equal("Cone Manager", level.GetComponentInChildren<ConeManager>().name);
        // By 2.8 s the 2 s fade is over, the Farm playlist is active and the tip is not yet shown.
        // It appears by 3.1 s, and the card hides by 5.1 s.
        Run(2.8f);
        Assert.Equal(0, iTween.CameraFadeAmount);
        Assert.Equal("", subtitles.Display.text);
        Assert.Equal("Farm", DarkTonic.MasterAudio.MasterAudio.OnlyPlaylistController.PlaylistName);
        Assert.True(sounds.GetComponent<DarkTonic.MasterAudio.DynamicSoundGroupCreator>().enabled);
        Run(0.3f);
        Assert.Equal("Tip: walk", subtitles.Display.text);
        Run(2);
        Assert.False(card.Card.activeSelf);

        // Loading the checkpoint returns the player to its start at the origin.
        level.Player.transform.position = new Vector3(5, 0, 5);
        level.LoadCheckpoint();
        AssertNear(Vector3.zero, level.Player.transform.position);
    }

    [Fact]
    public void SkipOnLoadLoadsTheNextLevel()
    {
        Application.loadedLevel = 4;
        var level = MakeLevel();
        // After one step the level skips from 4 to 5, and no objects are left.
        level.SkipOnLoad = true;
        Activate(level.gameObject);
        Engine.Step(1 / 30f);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Empty(GameObject.FindObjectsOfType<GameObject>());
    }
}
