using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine keeps one scene in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/design.md, each through the example's scene and the stand-in's frames.
public class JobTests
{
    public JobTests() => Engine.Start(Level.Build);

    internal static GameObject Get(string name) => Engine.Find(name);
    internal static Transform Player => Get("Player").transform;
    internal static Manager Manager => Get("GameManager").GetComponent<Manager>();
    internal static Rigidbody2D Body => Get("Player").GetComponent<Rigidbody2D>();
    internal static string SpriteOf(string name) => Get(name).GetComponent<SpriteRenderer>().sprite?.name;
    internal static float Alpha(string name) => Get(name).GetComponent<SpriteRenderer>().color.a;
    internal static void Touch(string name) => Engine.Touch(Get("Player"), Get(name));
    internal static void Leave(string name) => Engine.Leave(Get("Player"), Get(name));

    internal static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++) Engine.Frame(keys);
    }

    internal static void RunTo(float time, params KeyCode[] keys)
    {
        while (Time.time < time - 0.001f) Engine.Frame(keys);
    }

    internal static void Collect(int cards)
    {
        for (int i = 1; i <= cards; i++)
        {
            Touch("Card" + i);
            Engine.Frame();
        }
    }

    [Fact]
    public void LevelStartSetsTexturesForTheStartingCardsAndStartsIntroAndMusic()
    {
        Manager.cardsCollected = 3;
        Engine.Frame();
        // Group i shows sprite cards-1 once more than i cards are held, and stays blank before.
        Assert.Equal(new[] { "single2", "triple2", "spikes2", null, null },
            new[] { "SingularBlock1", "TripleBlock2", "Spikes3", "TripleBlock4", "InnerPortalExit" }.Select(SpriteOf));
        Assert.Equal("player2", SpriteOf("Player"));
        Assert.Equal("background2", SpriteOf("Background"));
        Assert.Equal(("intro0", "intro1", 0f), (SpriteOf("IntroSlide0"), SpriteOf("IntroSlide1"), Alpha("IntroSlide1")));
        Assert.True(Get("MainCamera").GetComponents<AudioSource>()[0].isPlaying);
    }

    [Fact]
    public void CardsBobOnASine()
    {
        RunTo(1);
        Assert.Equal(1 + 0.05f * Mathf.Sin(2 * Time.time), Get("Card1").transform.position.y, 4);
    }

    [Fact]
    public void CollectingACardBlinksAndStepsTheTexturesUpAtTheMidpoint()
    {
        RunTo(0.5f);
        Touch("Card1");
        Engine.Frame();
        Assert.False(Get("Card1").activeSelf);
        Assert.Equal(1, Manager.cardsCollected);
        Frames(4);
        var rising = Alpha("Overlay");
        Frames(3);
        Assert.Null(SpriteOf("SingularBlock1"));
        Frames(2);
        var peak = Alpha("Overlay");
        Assert.Equal("single0", SpriteOf("SingularBlock1"));
        Assert.Null(SpriteOf("TripleBlock2"));
        Assert.True(Get("Particle1").activeSelf);
        Assert.False(Get("Particle2").activeSelf);
        Assert.Equal(("player0", "triple0", "gpu0", "background0"),
            (SpriteOf("Player"), SpriteOf("FrameLeft"), SpriteOf("Card2"), SpriteOf("Background")));
        Frames(7);
        Assert.True(rising < peak && Alpha("Overlay") < peak && peak > 0.95f);
        Frames(3);
        Assert.Equal(0, Alpha("Overlay"));
    }

    [Fact]
    public void PathMovementStartsWherePlacedAndGoesBackAndForth()
    {
        var block = Get("MovingSingularBlock3").transform;
        Engine.Frame();
        Assert.Equal(22, block.position.x, 2);
        float furthest = 0;
        while (Time.time < 4.5f)
        {
            Engine.Frame();
            furthest = Mathf.Max(furthest, block.position.x);
        }
        Assert.True(furthest > 25.95f && block.position.x < 25, $"{furthest} {block.position.x}");
    }

    [Fact]
    public void EnemiesSpin()
    {
        Frames(10);
        Assert.Equal(90 * 0.2f, Get("Enemy2").transform.eulerAngles.z, 3);
    }

    [Fact]
    public void PortalRingsTurnOppositeWays()
    {
        Frames(10);
        Assert.Equal(18, Get("InnerPortal1").transform.eulerAngles.z, 3);
        Assert.Equal(-18, Get("OuterPortal1").transform.eulerAngles.z, 3);
    }

    [Fact]
    public void RunningLeftAndRight()
    {
        RunTo(0.5f, KeyCode.RightArrow);
        Assert.Equal(new Vector2(5, 0), Body.velocity);
        Engine.Frame(KeyCode.LeftArrow);
        Assert.Equal(-5, Body.velocity.x);
    }

    [Fact]
    public void JumpingGoesHigherWhileTheKeyIsHeld()
    {
        RunTo(0.5f);
        Frames(2, KeyCode.UpArrow);
        Assert.Equal(12, Body.velocity.y);
        Body.velocity = new Vector2(0, 0);
        Engine.Frame(KeyCode.UpArrow);
        Assert.Equal(12, Body.velocity.y);
        Frames(20, KeyCode.UpArrow);
        Body.velocity = new Vector2(0, 0);
        Engine.Frame(KeyCode.UpArrow);
        Assert.Equal(0, Body.velocity.y);
    }

    [Fact]
    public void DeathOnAnEnemyBleedsAndRespawnsWithAGrowIn()
    {
        RunTo(0.5f);
        Player.position = new Vector3(12, 0);
        Touch("Enemy2");
        Engine.Frame();
        Assert.False(Get("Player").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0, Player.localScale.x);
        Assert.True(Get("Blood").GetComponent<ParticleSystem>().isPlaying);
        Leave("Enemy2");
        RunTo(1.65f);
        Assert.Equal(0, Player.position.x);
        Assert.True(Get("Player").GetComponent<SpriteRenderer>().enabled);
        Assert.InRange(Player.localScale.x, 0.05f, 0.3f);
        RunTo(2);
        Assert.InRange(Player.localScale.x, 0.6f, 0.7f);
    }

    [Fact]
    public void RidingAMovingBlock()
    {
        var block = Get("MovingSingularBlock3").transform;
        Touch("MovingSingularBlock3");
        Engine.Frame();
        Assert.Same(block, Player.parent);
        var offset = Player.position.x - block.position.x;
        Frames(20);
        Assert.Equal(offset, Player.position.x - block.position.x, 3);
        Assert.NotEqual(0, Player.position.x);
        Leave("MovingSingularBlock3");
        Engine.Frame();
        Assert.Null(Player.parent);
    }

    [Fact]
    public void TeleportShrinksIntoAPortalAndAppearsAtItsTarget()
    {
        RunTo(2.1f);
        Touch("Portal1");
        Frames(10);
        Assert.InRange(Player.localScale.x, 0.4f, 0.6f);
        Assert.InRange(Player.position.x, 2, 4);
        Frames(15);
        Assert.Equal(15, Player.position.x);
        Assert.Equal(3.5f, Body.gravityScale);
    }

    [Fact]
    public void ExitWithFiveCardsPlaysTheOutroThenLoadsTheNextScene()
    {
        var player = Get("Player");
        Collect(5);
        Touch("Exit5");
        Frames(2);
        Assert.Equal("outro0", SpriteOf("OutroSlide0"));
        RunTo(5);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Frames(3, KeyCode.Space);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(player, Get("Player"));
        Assert.False(player);
    }

    [Fact]
    public void SlideshowFadesSlideBySlideFinishesAndFadesOutOnAKey()
    {
        RunTo(1.3f);
        Assert.InRange(Alpha("IntroSlide1"), 0.4f, 0.8f);
        Assert.Equal(1, Get("IntroSlide1").GetComponent<SpriteRenderer>().color.r);
        RunTo(1.6f);
        Assert.Equal(("intro1", 1f, "intro2"), (SpriteOf("IntroSlide0"), Alpha("IntroSlide0"), SpriteOf("IntroSlide1")));
        RunTo(3.2f);
        Assert.Equal("intro2", SpriteOf("IntroSlide0"));
        Assert.False(Get("IntroSlide1").activeSelf);
        Frames(6, KeyCode.Space);
        Assert.InRange(Alpha("IntroSlide0"), 0.6f, 0.9f);
        Frames(30);
        Assert.False(Get("Intro").activeSelf);
    }

    [Fact]
    public void MusicCrossFadesToTheCardCountAndSurvivesASceneLoad()
    {
        RunTo(0.6f);
        Collect(1);
        Frames(12);
        var sources = Get("MainCamera").GetComponents<AudioSource>();
        Assert.Equal(("ambient1", true), (sources[1].clip.name, sources[1].isPlaying));
        Assert.InRange(sources[1].volume, 0.3f, 0.7f);
        Assert.InRange(sources[0].volume, 0.3f, 0.7f);
        Frames(20);
        Assert.Equal(("ambient1", 1f, false), (sources[0].clip.name, sources[0].volume, sources[1].isPlaying));

        var music = Get("Music");
        SceneManager.LoadScene(1);
        Frames(2);
        Assert.Same(music, Get("Music"));
        sources = Get("MainCamera").GetComponents<AudioSource>();
        Assert.Equal(("ambient0", true), (sources[1].clip.name, sources[1].isPlaying));
    }

    [Fact]
    public void ChoosingASkyboxResetsItsRotation()
    {
        Get("SkyboxRotator").GetComponent<SkyboxRotator>().ToggleSkyboxRotation();
        Frames(10);
        Get("SkyboxRotator").GetComponent<SkyboxRotator>().ToggleSkyboxRotation();
        Get("SkyboxDropdown").GetComponent<Dropdown>().value = 2;
        Get("SkyboxDropdown").GetComponent<SkyboxChanger>().ChangeSkybox();
        Assert.Equal(("sky2", 0f), (RenderSettings.skybox.name, RenderSettings.skybox.GetFloat("_Rotation")));
    }

    [Fact]
    public void TogglingTheSkyboxRotation()
    {
        var rotator = Get("SkyboxRotator").GetComponent<SkyboxRotator>();
        rotator.ToggleSkyboxRotation();
        Frames(10);
        Assert.Equal(Time.time, RenderSettings.skybox.GetFloat("_Rotation"));
        rotator.ToggleSkyboxRotation();
        Frames(10);
        Assert.Equal(Time.time - 0.2f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
    }
}
