/*
 * Tests two click puzzles through the camera: the crown jewels stacks and the linked fireplaces.
 * Each test places clickable boxes, clicks or runs, then checks selections, positions, completion
 * counts and log lines. The fireplace test also needs a level and subtitles for its hint text.
 * Count tallies log lines that start with a given prefix.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : Level
{
    static GameObject Clickable(string name, Vector3 at)
    {
        var go = Make(name, at);
        // The 2x1x2 box lets a click at the object's position hit it.
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        return go;
    }

    static int Count(string log, string line)
    {
        return log.Split('\n').Count(l => l.StartsWith(line));
    }

    [Fact]
    public void CrownJewelsMoveOnlyOntoLargerJewelsAndCompleteOnPivot2()
    {
        MakeCamera(new Vector3(0, 12, -2), new Vector3(60, 0, 0));
        var puzzle = Make("Crown Jewels").AddComponent<CrownJewels>();
        // The three pivots stand at x -6, 0 and 6, at z 10.
        var pivots = new[] { -6, 0, 6 }.Select(x =>
        {
            var pivot = Clickable("Pivot", new Vector3(x, 0, 10)).AddComponent<CrownJewelsPivot>();
            pivot.Pivot = pivot.gameObject;
            pivot.Switch = pivot.gameObject.AddComponent<Animator>();
            return pivot;
        }).ToArray();
        puzzle.Pivot1 = pivots[0];
        puzzle.Pivot2 = pivots[1];
        puzzle.Pivot3 = pivots[2];
        // Sizes 2 then 1: at start the size 1 jewel sits on top of pivot 1 at height 3.
        puzzle.AscendingCrowns = new[] { 2, 1 }.Select(size =>
        {
            var jewel = Make("Jewel " + size).AddComponent<CrownJewelsJewel>();
            jewel.Size = size;
            return jewel;
        }).ToArray();
        puzzle.Highlight = Make("Highlight");
        int completed = 0;
        puzzle.OnComplete.AddListener(() => completed++);
        Activate(new[] { puzzle.gameObject, puzzle.Highlight }.Concat(pivots.Select(p => p.gameObject)).Concat(puzzle.AscendingCrowns.Select(j => j.gameObject)).ToArray());
        Run(0.1f);
        var big = puzzle.AscendingCrowns[0];
        var small = puzzle.AscendingCrowns[1];
        AssertNear(new Vector3(-6, 3, 10), small.transform.position);

        // A click on a pivot selects its top jewel, shows the highlight and sets the switch's Pull
        // flag.
        Click(pivots[0].transform.position);
        Assert.Same(small, puzzle.SelectedJewel);
        Assert.True(puzzle.Highlight.activeSelf);
        Assert.True(pivots[0].Switch.GetBool("Pull"));
        // The move to pivot 3 lifts the jewel above height 10. A click during the move is refused
        // with Locked and clears the selection.
        Click(pivots[2].transform.position);
        Run(1);
        Assert.True(small.transform.position.y > 10);
        Click(pivots[0].transform.position);
        Assert.Null(puzzle.SelectedJewel);
        Assert.Contains("Locked", Log.ToString());
        // On the empty pivot 3 the jewel rests at height 1.5, not the 3 it had on top of the
        // larger jewel.
        Run(3.5f);
        AssertNear(new Vector3(6, 1.5f, 10), small.transform.position);

        // Big onto small is refused: big stays on top of pivot 1, and the Invalid count reaches 2.
        Click(pivots[0].transform.position);
        Click(pivots[2].transform.position);
        Assert.Same(big, pivots[0].Jewels.Peek());
        Assert.Equal(2, Count(Log.ToString(), "Sound: Invalid"));

        // Big goes to pivot 2, then small goes on top of it. Small ends at height 3 on pivot 2,
        // and that completes the puzzle once.
        Click(pivots[0].transform.position);
        Click(pivots[1].transform.position);
        Run(4.1f);
        Click(pivots[2].transform.position);
        Click(pivots[1].transform.position);
        Run(4.1f);
        AssertNear(new Vector3(0, 3, 10), small.transform.position);
        Assert.Equal(1, completed);

        // The T key fires completion again.
        Press(KeyCode.T);
        Assert.Equal(2, completed);
    }

    [Fact]
    public void FireplacesLockOnTheMastersFrameAndRelightOnAMismatch()
    {
        MakeCamera(new Vector3(0, 12, -2), new Vector3(60, 0, 0));
        var subtitles = MakeSubtitles();
        var level = MakeLevel(new Vector3(0, 0, 8));
        var fires = new[] { -3, 3, 20 }.Select(x =>
        {
            var fire = Clickable("Fireplace", new Vector3(x, 0, 10)).AddComponent<Fireplace>();
            fire.FireObject = Make("Fire", Vector3.zero, fire.transform);
            fire.SlotDisplayRenderer = fire.gameObject.AddComponent<MeshRenderer>();
            // Each fireplace has four rotation textures, frames 0 to 3.
            fire.Rotations = Enumerable.Range(0, 4).Select(i => new Texture2D(1, 1, TextureFormat.ARGB32, false)).ToArray();
            return fire;
        }).ToArray();
        var master = fires[0];
        master.IsMaster = true;
        // Two matching frozen slots are needed to complete.
        master.MasterSlotCountToTrigger = 2;
        master.Rotate1 = Make("Wheel 1", Vector3.zero, master.transform);
        master.Rotate2 = Make("Wheel 2", Vector3.zero, master.transform);
        master.Rotate3 = Make("Wheel 3", Vector3.zero, master.transform);
        int completed = 0;
        master.OnComplete.AddListener(() => completed++);
        foreach (var fire in fires)
        {
            fire.MasterFireplace = master;
        }
        Activate(new[] { subtitles.gameObject, level.gameObject }.Concat(fires.Select(f => f.gameObject)).ToArray());
        // Half a second in, wheel 1 is at 180 degrees. By 1.5 s the master shows frame 2 with the
        // matching texture.
        Run(0.5f);
        Assert.Equal(180, master.Rotate1.transform.eulerAngles.y, 1);
        Run(1);
        Assert.Equal(2, master.CurrentFrame);
        Assert.Same(master.Rotations[2], master.SlotDisplayRenderer.material.mainTexture);

        // The far fire at x 20 stays unfrozen at -1 when clicked.
        Click(fires[2].transform.position);
        Assert.Equal(-1, fires[2].ThisFrozenOn);
        // The master freezes on its frame 2, puts out its fire and shows the hint.
        Click(master.transform.position);
        Assert.Equal(2, master.MasterFrozenOn);
        Assert.False(master.FireObject.activeSelf);
        Assert.Equal("Hint: Match your suits", subtitles.Display.text);

        // Freezing a fire on frame 3, which differs from the master's 2, unfreezes and relights
        // the master.
        fires[1].CurrentFrame = 3;
        Click(fires[1].transform.position);
        Assert.Equal(-1, master.MasterFrozenOn);
        Assert.True(master.FireObject.activeSelf);
        Assert.Equal(-1, master.ThisFrozenOn);

        // After 2 s fire 1 is lit again. Clicking it on the master's frame then completes the
        // puzzle. The hint was logged only once, though the master froze twice.
        Click(master.transform.position);
        Run(2);
        Assert.True(fires[1].FireObject.activeSelf);
        fires[1].CurrentFrame = master.MasterFrozenOn;
        Click(fires[1].transform.position);
        Assert.False(fires[1].FireObject.activeSelf);
        Assert.Equal(1, completed);
        Assert.Equal(1, Count(Log.ToString(), "Text: Hint"));
    }
}
