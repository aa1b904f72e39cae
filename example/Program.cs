// The start: builds the level scene and plays it from input lines, doing the engine host's part
// (keyboard, contacts, UI clicks, frames). The input lines are listed in README.md.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Engine.Start(Level.Build);
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var argument = words.ElementAtOrDefault(1);
    switch (words.FirstOrDefault())
    {
        case "touch":
        case "leave":
        case "show":
            var target = Engine.Find(argument ?? "");
            if (target == null) Console.WriteLine($"no object named {argument}");
            else if (words[0] == "show") Console.WriteLine(Describe(target));
            else if (target.GetComponent<Collider2D>() == null) Console.WriteLine($"{argument} has no collider");
            else if (words[0] == "touch") Engine.Touch(Engine.Find("Player"), target);
            else Engine.Leave(Engine.Find("Player"), target);
            break;
        case "skybox":
            var dropdown = Engine.Find("SkyboxDropdown");
            var changer = dropdown.GetComponent<SkyboxChanger>();
            if (!int.TryParse(argument, out var option) || option < 0 || option >= changer.Skyboxes.Length)
                Console.WriteLine($"no skybox option {argument}");
            else
            {
                // The dropdown's change event, wired to ChangeSkybox in the scene.
                dropdown.GetComponent<Dropdown>().value = option;
                changer.ChangeSkybox();
            }
            break;
        case "rotate":
            // The toggle's click event, wired to ToggleSkyboxRotation in the scene.
            Engine.Find("SkyboxRotator").GetComponent<SkyboxRotator>().ToggleSkyboxRotation();
            break;
        default:
            var count = 1;
            var names = words;
            if (words.Length > 0 && int.TryParse(words[0], out var n)) (count, names) = (n, words[1..]);
            var unknown = names.FirstOrDefault(name => !Enum.GetNames<KeyCode>().Contains(name));
            if (unknown != null)
            {
                Console.WriteLine($"no key named {unknown}");
                break;
            }
            var keys = names.Select(Enum.Parse<KeyCode>).ToArray();
            for (int i = 0; i < count; i++) Engine.Frame(keys);
            break;
    }
    var manager = GameObject.FindGameObjectWithTag("GameManager")?.GetComponent<Manager>();
    var sky = RenderSettings.skybox;
    Console.WriteLine($"t={Time.time:0.00} scene={SceneManager.GetActiveScene().buildIndex} " +
        $"cards={manager?.cardsCollected} sky={sky?.name}@{sky?.GetFloat("_Rotation"):0.0}");
}

static string Describe(GameObject obj)
{
    var transform = obj.transform;
    var text = $"{obj.name}: active={obj.activeInHierarchy} position={Pair(transform.position)} " +
        $"rotation={transform.eulerAngles.z:0.0} scale={Pair(transform.localScale)} " +
        $"parent={transform.parent?.gameObject.name ?? "-"}";
    var renderer = obj.GetComponent<SpriteRenderer>();
    if (renderer != null)
        text += $" sprite={renderer.sprite?.name ?? "-"} alpha={renderer.color.a:0.00} renderer={renderer.enabled}";
    var body = obj.GetComponent<Rigidbody2D>();
    if (body != null) text += $" velocity={Pair(body.velocity)}";
    foreach (var source in obj.GetComponents<AudioSource>())
        text += $" audio=({source.clip?.name ?? "-"} {source.volume:0.00} {(source.isPlaying ? "playing" : "stopped")})";
    var particles = obj.GetComponent<ParticleSystem>();
    if (particles != null) text += $" particles={(particles.isPlaying ? "playing" : "stopped")}";
    return text;
}

static string Pair(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";
