/*
 * Each test rebuilds the level through the constructor, then drives frames, keys and touches
 * through the JobTests helpers and checks positions, velocities, the scene index, the music clip
 * or slideshow flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static JobTests;

// The rules and branches that the jobs rest on.
public class RuleTests
{
    public RuleTests() => Engine.Start(Level.Build);

    [Fact]
    public void EasedPathMeetsAtTheHalf()
    {
        var enemy = Get("Enemy4").transform;
        // The three samples are 1.25 s apart and the heights step by 1.125 each, so the middle
        // time lands exactly halfway at 1.5; the tolerance is 0.01.
        foreach (var (time, y) in new[] { (1.27f, 0.375f), (2.52f, 1.5f), (3.77f, 2.625f) })
        {
            RunTo(time);
            Assert.Equal(y, enemy.position.y, 0.01f);
        }
    }

    [Fact]
    public void JumpPressCountsOnlyShortlyAfterLeavingOrBeforeLandingOnTheGround()
    {
        RunTo(0.5f);
        Player.position = new Vector3(0, 3);
        Frames(2, KeyCode.UpArrow);
        Assert.Equal(12, Body.velocity.y);

        Body.velocity = new Vector2(0, 0);
        // Ten frames in the air with no key means the next press comes too late after leaving the
        // ground.
        Frames(10);
        Frames(2, KeyCode.UpArrow);
        Assert.Equal(0, Body.velocity.y);

        Frames(8);
        Player.position = new Vector3(0, 0);
        // Landing with no press held shows that touching the ground alone gives no jump.
        Frames(3);
        Assert.Equal(0, Body.velocity.y);

        Player.position = new Vector3(0, 3);
        Frames(10);
        // One press in the air, then landing within two frames, still yields the jump velocity of
        // 12.
        Engine.Frame(KeyCode.UpArrow);
        Player.position = new Vector3(0, 0);
        Frames(2);
        Assert.Equal(12, Body.velocity.y);

        // The key was let go before that jump, so a later press in the air gives no boost.
        Body.velocity = new Vector2(0, 0);
        Player.position = new Vector3(0, 3);
        Engine.Frame(KeyCode.UpArrow);
        Assert.Equal(0, Body.velocity.y);
    }

    [Fact]
    public void ExitDoesNothingWithFourCards()
    {
        RunTo(0.5f);
        Collect(4);
        Touch("Exit5");
        RunTo(5);
        Frames(3, KeyCode.Space);
        Assert.Null(SpriteOf("OutroSlide0"));
        // The scale of 0.7 is checked to three digits and the scene index stays 0.
        Assert.Equal(0.7f, Player.localScale.x, 3);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PortalContactWithinTheCooldownDoesNotTeleportAgain()
    {
        RunTo(2.1f);
        Touch("Portal1");
        Frames(25);
        Leave("Portal1");
        // Portal2 is touched 25 frames after Portal1, inside the cooldown, so x must still be 15
        // after 40 more frames.
        Touch("Portal2");
        Frames(40);
        Assert.Equal(15, Player.position.x);
    }

    [Fact]
    public void MusicStaysOnTheLastClipPastFourCards()
    {
        Engine.Frame();
        // Setting the count straight to 6 tests values above four.
        JobTests.Manager.cardsCollected = 6;
        Frames(30);
        Assert.Equal("ambient4", Get("MainCamera").GetComponent<AudioSource>().clip.name);
    }

    static SlideDisplayer Slides(string name) => Get(name).GetComponent<SlideDisplayer>();

    [Fact]
    public void KeyBeforeTheLastSlideDoesNotEndTheSlideshow()
    {
        RunTo(1);
        Frames(3, KeyCode.Space);
        RunTo(2);
        Assert.True(Get("Intro").activeSelf);
        Assert.False(Slides("Intro").finalFadeOut);
    }

    [Fact]
    public void OutroNeverFinishesFromSceneThreeNorIntroFromSceneFour()
    {
        // In scene 3, Intro finishes but Outro never does, so Space keeps the scene; in scene 4,
        // Intro stays unfinished.
        SceneManager.LoadScene(3);
        Engine.Frame();
        Collect(5);
        Touch("Exit5");
        RunTo(5);
        Assert.True(Slides("Intro").isFinished);
        Assert.False(Slides("Outro").isFinished);
        Frames(3, KeyCode.Space);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

        SceneManager.LoadScene(4);
        Engine.Frame();
        RunTo(9);
        Assert.False(Slides("Intro").isFinished);
    }
}
