/*
 * Tests for a Car-type scoring prop placed beside the root and the player, and for props that wake
 * on touch, driven by sending trigger and collision messages by name and then checking the game's
 * score, the printed sound lines and the prop's own state. Each test starts from the shared scene
 * plus the crate, after one extra frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Scoring props, their impact sounds and props that wake on touch.
/// </summary>
public class ScoringTests : SceneTest {

    private readonly GameObject crate = Place("Crate", 3f, 0f);
    private readonly ScoringObject scoring;

    public ScoringTests()
    {
        scoring = crate.AddComponent<ScoringObject>();
        scoring.objectType = ScoringObjectType.Car;
        // Run(0.02) rounds 0.02 / 0.02 to one frame, so the crate's new component is stepped once
        // before any message reaches it.
        Run(Step);
    }

    [Fact]
    public void PlayerTouchScoresOnce()
    {
        GameObject ball = Place("Ball", 2f, 0f);
        crate.SendMessage("OnTriggerEnter", ball.AddComponent<Collider>());
        // A non-player collider scores nothing.
        Assert.Equal(0, Game.score);
        crate.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        crate.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        // Two player touches leave 50, so a Car prop scores only on its first player touch.
        Assert.Equal(50, Game.score);
    }

    [Fact]
    public void ActivateScoresAndDestroysAtTheEndOfTheFrame()
    {
        scoring.destroyOnActivate = true;
        scoring.Activate();
        Assert.Equal(50, Game.score);
        // Destruction waits for the next frame step, so the crate still compares non-null here.
        Assert.True(crate != null);
        Run(Step);
        Assert.True(crate == null);
    }

    [Fact]
    public void PlayerCollisionSoundsEveryTimeAndScoresOnlyWhenMoving()
    {
        crate.SendMessage("OnCollisionEnter", Hit(player, Vector3.zero, new Vector3(2.5f, 0f, 0f)));
        Assert.Equal(0, Game.score);
        // Even with no score, the hit moves the root to the contact point.
        Assert.Equal(new Vector3(2.5f, 0f, 0f), root.transform.position);
        // A speed as small as 0.001 already counts as moving.
        player.GetComponent<Rigidbody>().velocity = new Vector3(0.001f, 0f, 0f);
        crate.SendMessage("OnCollisionEnter", Hit(player, Vector3.zero, Vector3.zero));
        crate.SendMessage("OnCollisionEnter", Hit(player, Vector3.zero, Vector3.zero));
        Assert.Equal(50, Game.score);
        // Three player hits give three sounds, but only one of them scores.
        Assert.Equal(3, Printed("Root: sound thud"));
    }

    [Fact]
    public void OtherHitsSoundOnlyNearThePlayerAndFastEnough()
    {
        GameObject ball = Place("Ball", 2f, 0f);
        crate.SendMessage("OnCollisionEnter", Hit(ball, new Vector3(0f, 0.02f, 0f), Vector3.zero));
        crate.SendMessage("OnCollisionEnter", Hit(ball, new Vector3(0f, 0.005f, 0f), Vector3.zero));
        crate.transform.position = new Vector3(40.5f, 0f, 0f);
        crate.SendMessage("OnCollisionEnter", Hit(ball, new Vector3(0f, 5f, 0f), Vector3.zero));
        // Relative speed 0.02 sounds and 0.005 does not; at x = 40.5 even speed 5 stays silent,
        // which leaves one sound line.
        Assert.Equal(1, Printed("Root: sound thud"));
        Assert.Equal(0, Game.score);
    }

    [Fact]
    public void PlayerTouchWakesAProp()
    {
        GameObject lamp = Place("Lamp", 6f, 0f);
        Rigidbody body = lamp.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        lamp.AddComponent<Animation>().AddClip(new AnimationClip { name = "sway", length = 9f }, "sway");
        lamp.GetComponent<Animation>().Play("sway", PlayMode.StopAll);
        Animator animator = lamp.AddComponent<Animator>();
        lamp.AddComponent<iTween>();
        Rigidbody shade = Place("Shade", 6f, 1f).AddComponent<Rigidbody>();
        shade.isKinematic = true;
        lamp.AddComponent<WakeOnTouch>().linkedKinematics = new[] { shade };
        Run(Step);

        // The contact at x = 5.5 is on the lamp's low-x side, so the push checked below points
        // toward +x.
        lamp.SendMessage("OnCollisionEnter", Hit(player, Vector3.zero, new Vector3(5.5f, 0f, 0f)));
        // The waking effects are checked only after a frame step.
        Run(Step);
        Assert.False(body.isKinematic);
        Assert.True(body.useGravity);
        Assert.False(lamp.GetComponent<Animation>().IsPlaying("sway"));
        Assert.False(animator.enabled);
        Assert.True(body.velocity.x > 0f);
        Assert.True(lamp.GetComponent<iTween>() == null);
        Assert.False(shade.isKinematic);
    }

    [Fact]
    public void OnlyAHardHitWakesAProp()
    {
        GameObject lamp = Place("Lamp", 6f, 0f);
        Rigidbody body = lamp.AddComponent<Rigidbody>();
        body.isKinematic = true;
        lamp.AddComponent<WakeOnTouch>();
        Run(Step);
        lamp.SendMessage("OnCollisionEnter", Hit(crate, new Vector3(0.4f, 0f, 0f), Vector3.zero));
        Assert.True(body.isKinematic);
        lamp.SendMessage("OnCollisionEnter", Hit(crate, new Vector3(0.6f, 0f, 0f), Vector3.zero));
        // A non-player hit at relative speed 0.4 leaves the lamp kinematic and 0.6 wakes it, so
        // the threshold lies between the two.
        Assert.False(body.isKinematic);
    }
}
