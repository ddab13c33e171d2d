// The host's part, which Unity plays: builds the scenes in code, takes commands, prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns the game into a text loop: each scene is built in code, Command turns one typed line into
/// held keys, clicks and frames, and Screen renders the scene as lines of text.
/// </summary>
public static class Park {
    const string Help = "commands: name TEXT, click BUTTON, hold KEYS(WAD) FRAMES, wait FRAMES, tick checkSpawn|regenerate";
    /// <summary>
    /// Button names mapped to their handlers. Each scene builder replaces the whole map, so a click
    /// only reaches buttons of the scene now loaded.
    /// </summary>
    static Dictionary<string, Action> buttons = new();

    public static void Main() {
        // Prefs are opened before the first scene is built, and from then on every value set is
        // written to this file.
        PlayerPrefs.Open("playerprefs.json");
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Start() {
        // Clearing first lets Start be called again, as the tests do once per run, without
        // doubling the list. The order of the Adds fixes the build indices: StartScreen is 0,
        // Gameplay 1 and LostScene 2.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(("StartScreen", StartScreen));
        SceneManager.scenes.Add(("Gameplay", Gameplay));
        SceneManager.scenes.Add(("LostScene", LostScene));
        // LoadScene only queues the index. The Frame then builds the scene and runs its Start
        // methods, so the first Screen already shows it.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public static string Command(string line) {
        // Empty entries are dropped, so extra spaces don't shift the words. A blank line gives a
        // null verb and a missing arg becomes "", and both end at Help.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.ElementAtOrDefault(0), arg = words.ElementAtOrDefault(1) ?? "";
        int frames = 1;
        if (verb == "name" && Find<InputField>() is InputField field)
        {
            // Everything after the verb is rejoined with single spaces, so a bare "name" clears
            // the field.
            field.text = string.Join(" ", words.Skip(1));
        }
        else if (verb == "click" && buttons.TryGetValue(arg, out Action click))
        {
            click();
        }
        else if (verb == "hold" && words.Length == 3 && int.TryParse(words[2], out frames) && arg.All("WAD".Contains))
        {
            // Each letter becomes its KeyCode and stays held for every frame of this command:
            // "hold WD 10" holds W and D for 10 frames. Only uppercase W, A and D pass the check.
            Input.held.UnionWith(arg.Select(k => Enum.Parse<KeyCode>(k.ToString())));
        }
        else if (!(verb == "wait" && words.Length == 2 && int.TryParse(arg, out frames)) && !(verb == "tick" && Find<GameManager>() != null && arg is "checkSpawn" or "regenerate"))
        {
            // Reached by any line the branches above didn't take, including a hold with a bad
            // count or bad keys and a name with no field. Only a wait with a whole-number count,
            // or a tick of checkSpawn or regenerate while a GameManager exists, gets past.
            // Everything else runs no frames.
            return Help;
        }
        if (verb == "tick")
        {
            // The GameManager field named by arg is set to true by reflection before the frame
            // runs. A tick keeps frames at 1, so it runs exactly one frame.
            typeof(GameManager).GetField(arg).SetValue(Find<GameManager>(), true);
        }
        // At least one frame runs, even for "wait 0" or a negative count. At 0.02 s a frame, "wait
        // 50" advances Time.time by 1 s.
        for (int i = 0; i < Math.Max(frames, 1); i++)
        {
            Engine.Frame();
        }
        // Keys are released once the command ends, so nothing stays held into the next one.
        Input.held.Clear();
        return Screen();
    }

    public static string Screen() {
        var lines = new List<string> { $"[{SceneManager.GetActiveScene().name} {Time.time:0.00}s]" };
        if (Find<WorldGenerator>() is WorldGenerator world)
        {
            // Only direct children of the world generator are counted. They are grouped by name
            // with "(Clone)" stripped, in order of first appearance.
            var pieces = Engine.scene.Where(g => g.transform.parent == world.transform).GroupBy(Name);
            lines.Add("park: " + string.Join(", ", pieces.Select(g => $"{g.Count()} {g.Key}")));
        }
        foreach (GameObject go in Engine.scene)
        {
            // Players show their speeds and guards their light, where a green channel of 0 means
            // red. Any other object prints bare only if it is a root with a collider or camera, or
            // plays particles. The rest get null and are skipped.
            string state = go.GetComponent<PlayerControler>() is PlayerControler p ? $" speed {p.speed} rotationSpeed {p.rotationSpeed}"
                : go.GetComponent<EnemyController>() is EnemyController e ? $" light {(e.myLight.enabled ? "on" : "off")} {(e.myLight.color.g == 0 ? "red" : "white")}"
                : go.transform.parent == null && (go.GetComponent<Collider>() ?? go.GetComponent<Camera>() as Component) != null || go.GetComponent<ParticleSystem>()?.isPlaying == true ? "" : null;
            if (state != null)
            {
                lines.Add($"{Name(go)} {go.transform.position}{state}");
            }
        }
        if (Find<InputField>() is InputField field)
        {
            lines.Add($"name: [{field.text}]");
        }
        // A text prints only if its object is active, it is non-empty and its alpha is above 0.
        var texts = Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "" && t.color.a > 0);
        // Texts with the same parent share one line, joined by two spaces. A lost-screen row
        // prints as "Player  0007", and a row with an empty name prints as just its score.
        lines.AddRange(texts.GroupBy(t => t.transform.parent).Select(row => string.Join("  ", row.Select(t => t.text))));
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Drops the suffix Instantiate appends, so clones group and print under their template's name.
    /// </summary>
    static string Name(GameObject go) => go.name.Replace("(Clone)", "");

    /// <summary>
    /// Searches inactive objects too and returns the first match in scene order, or null.
    /// </summary>
    public static T Find<T>() where T : Component => Engine.scene.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    static T Add<T>(string name, Transform parent) where T : Component {
        var go = new GameObject(name);
        go.transform.parent = parent;
        // Every GameObject starts with a Transform, so Add<Transform> returns that Transform
        // instead of adding a second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Builders return root objects only; the engine adds each root's whole child tree to the
    /// scene.
    /// </summary>
    static IEnumerable<GameObject> StartScreen() {
        var canvas = new GameObject("Canvas");
        var screen = canvas.AddComponent<StartScreenScript>();
        screen.PlayerName = Add<InputField>("NameField", canvas.transform);
        screen.HelpPanel = Add<Transform>("HelpPanel", canvas.transform).gameObject;
        // Inactive, so its help text is left off the screen until the panel is activated.
        screen.HelpPanel.SetActive(false);
        Add<Text>("Help", screen.HelpPanel.transform).text = "W walks, A and D turn. Grab eggs, flee the guards.";
        buttons = new() { ["Start"] = screen.OnClickStart, ["Help"] = screen.OnClickHelp };
        return new[] { canvas };
    }

    /// <summary>
    /// Objects made here but not returned, or not under a returned root, never enter the scene: the
    /// guards, eggs, modules, bound and bullet only serve as templates to copy.
    /// </summary>
    static IEnumerable<GameObject> Gameplay() {
        var world = new GameObject("WorldGenerator").AddComponent<WorldGenerator>();
        world.boundCollider = new GameObject("Bound");
        world.boundCollider.AddComponent<Collider>().radius = 3;
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.player = new GameObject("Player") { tag = "Player" };
        gm.player.AddComponent<CharacterController>();
        gm.player.AddComponent<PlayerControler>();
        gm.enemyChars = new[] { Guard("Chaser") };
        gm.enemyStatic = Guard("Guard");
        gm.collectable = new[] { Egg("Egg"), Egg("GoldenEgg") };
        gm.Particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        gm.grassModules = new[] { new GameObject("Grass") };
        gm.sideWalksModules = new[] { new GameObject("SideWalk") };
        gm.housesModules = new[] { new GameObject("House") };
        // Obstacles sit on layer 3, and a Physics.CheckBox mask matches a collider when bit 1 <<
        // layer is set.
        gm.ObstaclesModules = new[] { new GameObject("Obstacle") { layer = 3 } };
        gm.ObstaclesModules[0].AddComponent<Collider>().radius = 0.8f;
        var canvas = new GameObject("Canvas");
        gm.grabedEggText = Add<Text>("GrabedEgg", canvas.transform);
        gm.grabedEggText.text = "Egg grabbed!";
        // With alpha 0, Screen hides this message until its alpha is raised.
        gm.grabedEggText.color = new Color(1, 1, 1, 0);
        gm.scoreText = Add<Text>("Score", canvas.transform);
        gm.scoreText.text = "Score: 0000";
        gm.worldGenerator = world;
        gm.cam = new GameObject("Camera").AddComponent<Camera>();
        // The chained assignment gives the camera's start position and its follow offset the same
        // value, (0, 8, -6).
        gm.cam.gameObject.AddComponent<CameraFollowScript>().offset = gm.cam.transform.position = new Vector3(0, 8, -6);
        buttons = new();
        return new[] { world.gameObject, gm.gameObject, gm.player, gm.cam.gameObject, gm.Particles.gameObject, canvas };
    }

    static GameObject Guard(string name) {
        var guard = new GameObject(name).AddComponent<EnemyController>();
        // A solid body of default radius 0.5, plus a trigger of radius 5 as the sight range.
        // Colliders on one object are never paired, so a player body of 0.5 enters the sight once
        // it is within 5.5 units.
        guard.gameObject.AddComponent<Collider>();
        var sight = guard.gameObject.AddComponent<Collider>();
        sight.isTrigger = true;
        sight.radius = 5;
        guard.myLight = guard.gameObject.AddComponent<Light>();
        guard.myLight.enabled = false;
        guard.bulletSpawn = Add<Transform>("BulletSpawn", guard.transform);
        // Set while the guard sits at the origin, so the spawn point is one unit ahead in local
        // space.
        guard.bulletSpawn.position = Vector3.forward;
        guard.bulletPrefab = new GameObject("Bullet");
        guard.bulletPrefab.AddComponent<Rigidbody>();
        guard.bulletPrefab.AddComponent<Collider>().radius = 0.1f;
        guard.bulletPrefab.AddComponent<BulletScript>();
        return guard.gameObject;
    }

    static GameObject Egg(string name) {
        var egg = new GameObject(name);
        egg.AddComponent<Collider>().isTrigger = true;
        egg.AddComponent<CollectableScript>();
        return egg;
    }

    static IEnumerable<GameObject> LostScene() {
        var canvas = new GameObject("Canvas");
        var end = canvas.AddComponent<EndScreenScript>();
        end.BSTest = new EndScreenScript.BestScoreJson();
        for (int i = 0; i < 3; i++)
        {
            // Each of the three entries starts with an empty name. Each row is its own parent, so
            // its name and score print on one line.
            end.BSTest.BestScoresClass[i] = new BestScoreClass { PlayerName = "" };
            Transform row = Add<Transform>("Best" + (i + 1), canvas.transform);
            end.BestScoresUI[i].Name = Add<Text>("Name", row);
            end.BestScoresUI[i].Score = Add<Text>("Score", row);
        }
        var retry = Add<Retry>("Retry", canvas.transform);
        // Both buttons call a method named RestarGame, one on the end screen script and one on the
        // Retry object.
        buttons = new() { ["Restart"] = end.RestarGame, ["Retry"] = retry.RestarGame };
        return new[] { canvas };
    }
}
