/*
 * Records the motion of a watched hierarchy with PhysicsRecorderManager, using the Level harness:
 * objects are built with Make, switched on together with Activate, and time moves with Run or
 * single Engine.Step calls. The first test follows one recording from a delayed start to its clip
 * and PlayerPrefs flags, then leaves play mode to see those flags acted on. The second covers
 * starting and stopping on a key, and a recorder left without a transform.
 */
using UnityEngine;
using Xunit;

public class RecorderTests : Level
{
    [Fact]
    public void RecorderSamplesTheHierarchyThenActsOnItsFlagsOutOfPlayMode()
    {
        var rock = Make("Rock");
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<BoxCollider>();
        var chip = Make("Chip", Vector3.zero, rock.transform);
        var recorder = Make("Recorder").AddComponent<PhysicsRecorderManager>();
        recorder.recorderEnabled = true;
        recorder.TransformToWatch = rock.transform;
        recorder.RecordingFPS = 10;
        recorder.stopRecordingAfterSeconds = 1;
        recorder.removePhysicsAfterRecording = true;
        recorder.removeCollidersAfterRecording = true;
        recorder.startMode = STARTMODE.AfterSeconds;
        recorder.afterSeconds = 0.5f;
        Activate(rock, recorder.gameObject);
        // Run(0.5f) only reaches the afterSeconds start time, so no Animation may exist yet.
        Run(0.5f);
        Assert.Null(rock.GetComponent<Animation>());
        // 27 steps of 1/30 s cover 0.9 s, then 18 steps of 0.01 s add 0.18 s. At 10 FPS a sample
        // falls every 0.1 s, which is three early steps apart, so adjacent keys differ by 3 in y
        // and the second key sits at 0.1 s.
        for (int i = 0; i < 45; i++)
        {
            chip.transform.localPosition = new Vector3(0, i, 0);
            Engine.Step(i < 27 ? 1 / 30f : 0.01f);
        }

        var clip = rock.GetComponent<Animation>().Clips["PhysicsRecord001"];
        var keys = clip.Curves["Chip:Transform.localPosition.y"].keys;
        Assert.InRange(keys.Length, 9, 11);
        Assert.Equal(3, keys[1].value - keys[0].value, 0);
        Assert.Equal(0.1f, keys[1].time, 2);
        Assert.Equal(1, PlayerPrefs.GetInt("PhysicsRecorderRemoveRigidbodies"));
        Assert.Equal(1, PlayerPrefs.GetInt("PhysicsRecorderRemoveColliders"));

        // Play mode ends with CreateAnimationAfterRecording set. After one step the recorded clip
        // must be the default clip, the Rigidbody and BoxCollider must be gone, and the collider
        // flag must be reset to 0.
        Engine.StopPlaying();
        PlayerPrefs.SetInt("CreateAnimationAfterRecording", 1);
        Engine.Step(1 / 30f);
        Assert.Same(clip, rock.GetComponent<Animation>().clip);
        Assert.Null(rock.GetComponent<Rigidbody>());
        Assert.Null(rock.GetComponent<BoxCollider>());
        Assert.Equal(0, PlayerPrefs.GetInt("PhysicsRecorderRemoveColliders"));
    }

    [Fact]
    public void RecorderStartsOnItsKeyAndNeedsATransform()
    {
        var rock = Make("Rock");
        var keyed = Make("Keyed").AddComponent<PhysicsRecorderManager>();
        keyed.recorderEnabled = true;
        keyed.TransformToWatch = rock.transform;
        keyed.startMode = STARTMODE.OnKeyPress;
        keyed.stopRecordingAfterSeconds = 0.25f;
        var unset = Make("Unset").AddComponent<PhysicsRecorderManager>();
        unset.recorderEnabled = true;
        Activate(rock, keyed.gameObject, unset.gameObject);
        // In this run the recorder with no TransformToWatch logs an abort, and the key-started one
        // must create nothing before F8.
        Run(0.5f);
        Assert.Contains("Recording aborted", Log.ToString());
        Assert.Null(rock.GetComponent<Animation>());
        Press(KeyCode.F8);
        Assert.NotNull(rock.GetComponent<Animation>());
        // By now the 0.25 s limit has passed. Pressing F8 again and running on must leave the key
        // count of the PhysicsRecord001 curve unchanged.
        Run(0.5f);
        int keys = rock.GetComponent<Animation>().Clips["PhysicsRecord001"].Curves[":Transform.localPosition.y"].keys.Length;
        Press(KeyCode.F8);
        Run(0.5f);
        Assert.Equal(keys, rock.GetComponent<Animation>().Clips["PhysicsRecord001"].Curves[":Transform.localPosition.y"].keys.Length);
    }
}
