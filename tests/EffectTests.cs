/*
 * Checks small visual and sound scripts and the animation helpers: spinning, light flicker,
 * resetting a fallen stone, footsteps, particle scaling, render queues, the black frame, animation
 * offsets and IK targets. Each effect is read back from component values, Animator state or the
 * log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : Level
{
    [Fact]
    public void SmallEffectsChangeTheirObjects()
    {
        var spinner = Make("Spinner").AddComponent<rotate>();
        var lamp = Make("Lamp");
        lamp.AddComponent<Light>().intensity = 2;
        lamp.AddComponent<flickering>();
        var stone = Make("Stone", new Vector3(1, 2, 3));
        stone.AddComponent<Rigidbody2D>();
        stone.AddComponent<restoreStone>();
        var feet = Make("Feet", new Vector3(1, 0, 0)).AddComponent<Footsteps>();
        var smoke = Make("Smoke");
        var particles = smoke.AddComponent<ParticleSystem>();
        var scale = smoke.AddComponent<ParticleScale>();
        var glass = Make("Glass");
        var renderer = glass.AddComponent<MeshRenderer>();
        renderer.materials = new[] { new Material(), new Material() };
        glass.AddComponent<SetRenderQueue>();
        var frame = Make("Frame").AddComponent<Blackframe>();
        Activate(spinner.gameObject, lamp, stone, feet.gameObject, smoke, glass, frame.gameObject);

        // After 0.1 s the spinner is expected at 6 degrees about z. The lamp's intensity is
        // expected to have left 2 but to stay within 20% of it.
        Run(0.1f);
        Assert.Equal(6, spinner.transform.localEulerAngles.z, 2);
        Assert.NotEqual(2, lamp.GetComponent<Light>().intensity);
        Assert.InRange(lamp.GetComponent<Light>().intensity, 1.6f, 2.4f);
        // The first material is expected in render queue 3000 and the second in 2000.
        Assert.Equal(3000, renderer.materials[0].renderQueue);
        Assert.Equal(2000, renderer.materials[1].renderQueue);

        stone.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -9);
        // The stone is put far below its start with a downward speed. restoreStone is expected to
        // return it to (1,2,3) with no vertical velocity.
        stone.transform.position = new Vector3(1, -31, 3);
        // The feet move 0.3 and then a further 0.2. By the end, the log is expected to hold
        // exactly two footstep sound lines.
        feet.transform.position = new Vector3(1, 0, 0.3f);
        Run(0.1f);
        AssertNear(new Vector3(1, 2, 3), stone.transform.position);
        Assert.Equal(0, stone.GetComponent<Rigidbody2D>().velocity.y);
        feet.transform.position = new Vector3(1, 0, 0.5f);
        Run(0.1f);
        Assert.Equal(2, Log.ToString().Split('\n').Count(l => l.StartsWith("Sound: Footsteps")));

        // UpdateScale(0.1) is expected to raise startSize to 1.1. After ReduceScale(0.1), the
        // start speed is expected to be 4.95.
        scale.UpdateScale(0.1f);
        Assert.Equal(1.1f, particles.startSize, 4);
        scale.ReduceScale(0.1f);
        Assert.Equal(4.95f, particles.startSpeed, 4);

        // GUI.DrawTexture logs only in the Repaint pass and never in the Layout pass. Exactly one
        // GUI line is expected once BlackFrame is set.
        Assert.DoesNotContain("GUI:", Log.ToString());
        frame.BlackFrame = true;
        Run(0.1f);
        Assert.Single(Log.ToString().Split('\n'), l => l.StartsWith("GUI:"));
    }

    [Fact]
    public void AnimationsStartAtTheirOffsets()
    {
        var offset = Make("Offset");
        var animator = offset.AddComponent<Animator>();
        var fixedOffset = offset.AddComponent<OffsetAnimation>();
        fixedOffset.AnimStateName = "Sway";
        fixedOffset.Seconds = 0.25f;
        var random = Make("Random");
        var randomAnimator = random.AddComponent<Animator>();
        var randomOffset = random.AddComponent<OffsetAnimation>();
        randomOffset.AnimStateName = "Sway";
        randomOffset.Random = true;
        randomOffset.RandomLength = 4;
        var source = Make("Bird");
        source.AddComponent<Animator>();
        var clones = Make("Flock").AddComponent<CloneAndOffsetAnimation>();
        clones.Source = source;
        clones.CloneCount = 4;
        clones.AnimStateName = "Fly";
        Activate(offset, random, source, clones.gameObject);

        // Offsets are checked right after Activate, with no Run, so they are expected to be
        // applied on activation.
        Assert.Equal("Sway", animator.State);
        Assert.Equal(0.25f, animator.StateTime);
        // A random offset with RandomLength 4 is expected to be one of 0, 0.5 or 1.
        Assert.Contains(randomAnimator.StateTime, new[] { 0f, 0.5f, 1f });
        var times = GameObject.FindObjectsOfType<Animator>().Where(a => a.name == "Bird(Clone)").Select(a => a.StateTime);
        // Four clones are expected at even steps of 1/4: 0, 0.25, 0.5 and 0.75.
        Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, times.OrderBy(t => t));
    }

    [Fact]
    public void IKTargetsAreTakenAtEachIKPassWhileActive()
    {
        var hand = Make("Cup", new Vector3(1, 1, 1));
        hand.transform.eulerAngles = new Vector3(0, 45, 0);
        var look = Make("Face", new Vector3(0, 2, 3));
        var actor = Make("Actor");
        var effect = actor.AddComponent<IKEffectAnimator>();
        effect.lookObj = look.transform;
        effect.rightHandObj = hand.transform;
        effect.ikActive = true;
        var gripper = Make("Gripper");
        var grip = gripper.AddComponent<IKGrip>();
        grip.rightHandObj = hand.transform;
        grip.Goal = AvatarIKGoal.LeftHand;
        grip.ikActive = true;
        var head = Make("Head");
        head.AddComponent<Animator>();
        head.AddComponent<MecanimHeadLook>().target = look.transform;
        Activate(hand, look, actor, gripper, head);
        Run(0.1f);

        // While ikActive is set, each IK pass is expected to do two things. It copies the look
        // object's position at full weight, and it copies the hand's position and 45 degree yaw to
        // the goal. IKGrip uses its own Goal, here the left hand.
        var animator = actor.GetComponent<Animator>();
        AssertNear(look.transform.position, animator.LookAtPosition);
        Assert.Equal(1, animator.LookAtWeight);
        AssertNear(hand.transform.position, animator.IKPositions[AvatarIKGoal.RightHand]);
        Assert.Equal(45, animator.IKRotations[AvatarIKGoal.RightHand].eulerAngles.y, 2);
        Assert.Equal(1, animator.IKRotationWeights[AvatarIKGoal.RightHand]);
        AssertNear(hand.transform.position, gripper.GetComponent<Animator>().IKPositions[AvatarIKGoal.LeftHand]);
        AssertNear(look.transform.position, head.GetComponent<Animator>().LookAtPosition);

        // Clearing ikActive is expected to drop the look weight and the position weights to 0 on
        // the next pass.
        effect.ikActive = false;
        grip.ikActive = false;
        Run(0.1f);
        Assert.Equal(0, animator.LookAtWeight);
        Assert.Equal(0, animator.IKPositionWeights[AvatarIKGoal.RightHand]);
        Assert.Equal(0, gripper.GetComponent<Animator>().IKPositionWeights[AvatarIKGoal.LeftHand]);
    }
}
