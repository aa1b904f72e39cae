// The level scene, built in code as the engine's scene file would build it: objects, tags, layers, children,
// components and inspector values, with blank placeholder sprites and clips named after their slot.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
    public const int GroundLayer = 8;

    public static void Build(int buildIndex)
    {
        var manager = Make("GameManager", "GameManager").AddComponent<Manager>();
        foreach (var (field, slot) in new[] {
            ("singleSprites", "single"), ("tripleSprites", "triple"), ("spikesSprites", "spikes"),
            ("enemySprites", "enemy"), ("portalSpritesOuter", "portalOuter"), ("portalSpritesInner", "portalInner"),
            ("exitPortalSpritesOuter", "exitOuter"), ("exitPortalSpritesInner", "exitInner"), ("GPUSprites", "gpu"),
            ("playerSprites", "player"), ("backgroundSprites", "background") })
            Inspect(manager, field, Placeholders<Sprite>(slot, 5));
        Show(Make("Overlay", parent: manager.gameObject), null).GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);

        var camera = Make("MainCamera", "MainCamera");
        camera.AddComponent<AudioSource>().clip = new AudioClip { name = "ambient0" };
        camera.AddComponent<AudioSource>();

        if (buildIndex == 0)
        {
            var music = Make("Music").AddComponent<MusicManager>();
            music.backgroundAmbientFiles = Placeholders<AudioClip>("ambient", 5);
        }

        var player = Make("Player", "Player");
        Show(player, "player").transform.localScale = new Vector3(0.7f, 0.7f, 1);
        Solid(player);
        player.AddComponent<Rigidbody2D>().gravityScale = 3.5f;
        var controller = player.AddComponent<PlayerController>();
        controller.groundCheck = Make("GroundCheck", parent: player, y: -0.5f).transform;
        controller.blood = Make("Blood", parent: player).AddComponent<ParticleSystem>();
        Show(Make("Glow", parent: player), "glow");
        controller.speed = 5;
        controller.jumpForce = 12;
        controller.jumpTime = 0.3f;
        controller.checkRadius = 0.2f;
        controller.defineGround = 1 << GroundLayer;

        var ground = Make("Ground", x: 20, y: -1);
        ground.layer = GroundLayer;
        Solid(ground).size = new Vector2(60, 1);

        var groups = Enumerable.Range(1, 5).Select(i => Make("Group" + i, "Group" + i)).ToArray();
        Solid(Show(Make("SingularBlock1", parent: groups[0], x: 3, y: 1), null));
        var portal1 = Portal("Portal1", groups[0], 6);
        Solid(Show(Make("TripleBlock2", parent: groups[1], x: 9, y: 2), null));
        var enemy2 = Make("Enemy2", "Enemy", groups[1], 12);
        Solid(Show(enemy2, null));
        enemy2.AddComponent<EnemyAnimation>().rotationSpeed = 90;
        var portal2 = Portal("Portal2", groups[1], 15);
        portal1.targetPortal = portal2.gameObject;
        portal2.targetPortal = portal1.gameObject;
        Solid(Show(Make("Spikes3", "Enemy", groups[2], 18, -0.3f), null));
        var platform = Make("MovingSingularBlock3", parent: groups[2], x: 22, y: 1);
        Solid(Show(platform, null));
        Path(platform.AddComponent<MovementBase>(), 20, 1, 26, 1);
        Solid(Show(Make("TripleBlock4", parent: groups[3], x: 28, y: 2), null));
        var enemy4 = Make("Enemy4", "Enemy", groups[3], 31);
        Solid(Show(enemy4, null));
        var easedEnemy = enemy4.AddComponent<EnemyAnimation>();
        Path(easedEnemy, 31, 0, 31, 3);
        easedEnemy.useSin = true;
        var exit = Make("Exit5", "Exit", groups[4], 35);
        Solid(exit).isTrigger = true;
        Show(Make("InnerPortalExit", parent: exit), null);
        Show(Make("OuterPortalExit", parent: exit), null);
        Make("ParticleExit", parent: exit).AddComponent<ParticleSystem>();

        var frame = Make("OuterFrame", "OuterFrame");
        Show(Make("FrameLeft", parent: frame, x: -5), null);
        Show(Make("FrameRight", parent: frame, x: 40), null);
        Show(Make("Background", "BackgroundImage"), null);

        for (int i = 1; i <= 5; i++)
        {
            var card = Make("Card" + i, "GraphicsCard", x: 7 * i - 5, y: 1);
            Show(card, null);
            Solid(card).isTrigger = true;
            card.AddComponent<GPUAnimation>().animationSpeed = 2;
        }

        Slides("Intro", "IntroDisplayer");
        Slides("Outro", "OutroDisplayer");

        var skyboxes = Placeholders<Material>("sky", 3);
        RenderSettings.skybox = skyboxes[0];
        var dropdown = Make("SkyboxDropdown");
        dropdown.AddComponent<Dropdown>();
        dropdown.AddComponent<SkyboxChanger>().Skyboxes = skyboxes;
        Make("SkyboxRotator").AddComponent<SkyboxRotator>();
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        obj.transform.position = (parent == null ? new Vector3() : parent.transform.position) + new Vector3(x, y);
        return obj;
    }

    static GameObject Show(GameObject obj, string sprite)
    {
        obj.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : new Sprite { name = sprite };
        return obj;
    }

    static Collider2D Solid(GameObject obj) => obj.AddComponent<Collider2D>();

    static PortalScript Portal(string name, GameObject group, float x)
    {
        var portal = Make(name, "Portal", group, x);
        Solid(portal).isTrigger = true;
        var script = portal.AddComponent<PortalScript>();
        script.innerPortal = Show(Make("InnerPortal" + name.Last(), parent: portal), null).transform;
        script.outerPortal = Show(Make("OuterPortal" + name.Last(), parent: portal), null).transform;
        Make("Particle" + name.Last(), parent: portal).AddComponent<ParticleSystem>();
        script.rotationSpeed = 90;
        return script;
    }

    static void Path(MovementBase mover, float startX, float startY, float endX, float endY)
    {
        mover.moving = true;
        mover.startPosition = new Vector2(startX, startY);
        mover.endPosition = new Vector2(endX, endY);
    }

    static void Slides(string name, string tag)
    {
        var show = Make(name, tag);
        show.AddComponent<SlideDisplayer>().images = Placeholders<Sprite>(name.ToLower(), 3);
        Show(Make(name + "Slide0", parent: show), null);
        Show(Make(name + "Slide1", parent: show), null);
    }

    static T[] Placeholders<T>(string slot, int count) where T : Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = slot + i }).ToArray();

    // Private [SerializeField] fields, set by reflection as the engine's scene loader does.
    static void Inspect(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
