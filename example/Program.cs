// The host's part: builds the scenes that the scripts load, on the engine stand-in in stubs/, and
// plays them from typed input, one action a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Each action word names a button. The handler looks its object up at press time, so a word
    /// whose component is absent from the current scene does nothing through the null-conditional
    /// call, yet Step still runs a frame after it.
    /// </summary>
    static Dictionary<string, Action> buttons = new Dictionary<string, Action>
    {
        ["stone"] = () => Find<GameManager>()?.StoneEnable(),
        ["fire"] = () => Find<GameManager>()?.FireEnable(),
        ["play"] = () => Find<MainMenu>()?.Play(),
        ["pause"] = () => Find<InGameUI>()?.Pause(),
        ["resume"] = () => Find<InGameUI>()?.Resume(),
        ["restart"] = () => Find<InGameUI>()?.Restart(),
        ["home"] = () => Find<InGameUI>()?.Home(),
        ["levels"] = () => Find<InGameUI>()?.Levels(),
        ["next"] = () => Find<InGameUI>()?.NextLevel(),
        ["soundon"] = () => Find<SoundController>()?.VolumeOn(),
        ["soundoff"] = () => Find<SoundController>()?.VolumeOff(),
    };

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Reads actions until input ends or a step sets Engine.quit. The quit check comes first, so no
    /// further line is read after quitting.
    /// </summary>
    static void Main()
    {
        Open("MainMenu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Step(line);
        }
    }

    // Starts the player at a scene, with time running.
    public static void Open(string scene)
    {
        // The array's order gives the build indices, MainMenu 0 to Level2 3. This, quit and
        // timeScale are set on every open, so a player opened after a quit or a pause starts
        // running.
        Engine.scenes = new[] { "MainMenu", "LevelMenu", "Level1", "Level2" };
        Engine.build = Build;
        Engine.quit = false;
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        // wait 0 rounds to zero frames, but Step runs at least one, so Awake, OnEnable and Start
        // run and the first state line prints.
        Step("wait 0");
    }

    // Runs one action and at least one frame, then prints the scene's state.
    public static void Step(string line)
    {
        // Padding with three empty words lets w[1] and w[2] be read on short lines. For example,
        // "wait" alone leaves w[1] empty, so Number fails; no button is named wait, so the action
        // list prints and no frame runs.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Concat(new[] { "", "", "" }).ToArray();
        int frames = 1;
        // X and Y act as world coordinates, since the stub camera returns screen points unchanged.
        if (w[0] == "click" && Number(w[1], out var x) && Number(w[2], out var y))
        {
            Engine.Click(x, y);
        }
        else if (w[0] == "key" && Enum.TryParse<KeyCode>(w[1], out var key))
        {
            Engine.Press(key);
        }
        else if (w[0] == "wait" && Number(w[1], out var seconds))
        {
            // Frames are 0.02 s each, so wait 0.5 gives 25 frames and wait 0.3 gives 15; zero or
            // negative seconds still give one.
            frames = Math.Max(1, (int)Math.Round(seconds / 0.02f));
        }
        else if (w[0] == "load" && w[1] != "")
        {
            SceneManager.LoadScene(w[1]);
        }
        else if (buttons.TryGetValue(w[0], out var press))
        {
            press();
        }
        else
        {
            Console.WriteLine("actions: click X Y, key Escape, key Delete, wait SECONDS, load SCENE, " + string.Join(", ", buttons.Keys));
            return;
        }
        // A quit set during the action stops the remaining frames.
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
        }
        var ui = Find<InGameUI>();
        // Object's implicit bool is false for null or destroyed objects, so a scene without an
        // InGameUI prints no stone and fire counts.
        var hud = ui ? " | stones " + ui.stone_num.text + " fires " + ui.fire_num.text : "";
        // Only active root objects are listed. The AudioSources are children of sound, and prefabs
        // were taken out of Engine.objects, so neither shows.
        var shown = Engine.objects.Where(o => o.activeSelf && o.transform.parent == null).Select(o => o.name);
        Console.WriteLine(SceneManager.GetActiveScene().name + hud + " | timeScale " + Time.timeScale + " | " + string.Join(" ", shown));
    }

    /// <summary>
    /// Invariant culture, so a decimal point parses the same whatever the machine's locale.
    /// </summary>
    static bool Number(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    // Builds a scene as its inspector would wire it.
    public static void Build(string scene)
    {
        // LevelMenu gets no objects of its own; only objects kept by DontDestroyOnLoad carry into
        // it.
        if (scene == "LevelMenu")
        {
            return;
        }
        var sound = Add<SoundController>("sound");
        // Makes one child AudioSource per public AudioSource field, named after the field, so
        // AudioSource.Play prints that name (sound: hit, sound: fire). Parenting them also makes
        // them go when sound is destroyed.
        foreach (var field in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            var source = Add<AudioSource>(field.Name);
            source.transform.parent = sound.transform;
            field.SetValue(sound, source);
        }
        if (scene == "MainMenu")
        {
            Add<MainMenu>("mainMenu");
            return;
        }
        var gm = Add<GameManager>("gameManager");
        gm.maxStones = 3;
        gm.maxFires = 2;
        // Engine.Prefab takes these out of the scene, so they neither update nor collide.
        // Components added afterwards still go with every Instantiate copy.
        gm._stone = Engine.Prefab(new GameObject("stoneBall"));
        gm._stone.AddComponent<TestSiegeHeroBall>();
        gm._fire = Engine.Prefab(new GameObject("fireBall"));
        gm._fire.AddComponent<TestSiegeHeroBall>();
        gm.pre = Engine.Prefab(Box("blast", 0, 0, "Danger"));
        var ui = Add<InGameUI>("ui");
        ui.level_fail = new GameObject("level_fail");
        ui.level_Finish = new GameObject("level_Finish") { tag = "Lefelfinish" };
        ui.pause_Menu = new GameObject("pause_Menu");
        ui.fire_num = Add<Text>("fire_num");
        ui.stone_num = Add<Text>("stone_num");
        // Row y = 3: enemy1, the bomb with enemy2 in its blast radius, spikes, the cannon's bullet, the cannon.
        foreach (var (name, x) in new[] { ("enemy1", -6f), ("enemy2", -1.5f) })
        {
            // Each enemy's player field points to its own object. Tests expect a death(Clone) at
            // the x of an enemy that falls.
            var enemy = Box(name, x, 3, "Player").AddComponent<PlayerController>();
            enemy.player = enemy.gameObject;
            enemy.prefab = Engine.Prefab(new GameObject("death"));
        }
        var bomb = Box("barrel", -3, 3, "Danger").AddComponent<Bomb>();
        // GetComponent returns the first collider, the 1×1 box from Box. The second, 4×4 collider
        // starts disabled, and Colliders() skips disabled ones, so it meets nothing until enabled.
        // Once enabled, Meets counts an overlap when twice the x gap is under 4 + 1, i.e. a gap
        // under 2.5: enemy2, 1.5 away, is reached, while enemy1, 3 away, is not.
        bomb.st_Coll = bomb.GetComponent<Collider2D>();
        bomb.blastRad = bomb.gameObject.AddComponent<Collider2D>();
        bomb.blastRad.size = new Vector2(4, 4);
        bomb.blastRad.enabled = false;
        bomb.pointEffect = bomb.gameObject.AddComponent<Effector2D>();
        Box("spikes", 1, 3, "Danger");
        var cannon = Box("cannon", 6, 3).AddComponent<Cannon>();
        // The bullet is its own root object, 1.5 left of the cannon. Two 1×1 boxes overlap only
        // under a gap of 1, so the two start apart.
        cannon.obj = Box("bullet", 4.5f, 3);
        cannon.obj.AddComponent<Bullet>().pre = Engine.Prefab(new GameObject("explosion"));
        // Row y = -2: a loose body, a narrow and a wide fragment, a burnable crate, the good man.
        var body = Box("log", -6, -2).AddComponent<Level30>();
        // Starts fully frozen; a test expects the constraints to read None after a stone hits it.
        body.rb = body.gameObject.AddComponent<Rigidbody2D>();
        body.rb.constraints = RigidbodyConstraints2D.FreezeAll;
        // The two fragments differ only in width. Tests expect the 0.4-wide chip to hide about
        // three seconds in and the 2-wide slab to stay.
        Fragment("chip", -3, 0.4f);
        Fragment("slab", 0, 2);
        var crate = Box("crate", 3, -2).AddComponent<Fire>();
        crate.gameObject.AddComponent<SpriteRenderer>();
        // The flame is a hidden scene object at the crate's spot, not a prefab. Inactive objects
        // are outside Live(), so it takes no part in collisions until shown.
        crate.prefab = Box("flame", 3, -2, "Danger");
        crate.prefab.SetActive(false);
        Box("goodman", 6, -2).AddComponent<Goodman>().prefab = Engine.Prefab(new GameObject("death"));
        // Ground to click on that harms nothing; y = 0 is empty space.
        Box("ground", 0, -6).GetComponent<Collider2D>().size = new Vector2(20, 1);
        Add<Help>("help");
    }

    /// <summary>
    /// The object joins Engine.objects on construction; the Awake of its components waits for the
    /// next frame.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Every box gets a 1×1 collider centred on its position. With rows at y = 3 and -2 and the
    /// 1-high ground at -6, a click at 0 0 meets no collider.
    /// </summary>
    static GameObject Box(string name, float x, float y, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        o.AddComponent<Collider2D>();
        return o;
    }

    /// <summary>
    /// Fragments sit on the y = -2 row and are 0.4 high.
    /// </summary>
    static void Fragment(string name, float x, float width)
    {
        var o = Box(name, x, -2);
        o.GetComponent<Collider2D>().size = new Vector2(width, 0.4f);
        o.AddComponent<Disable>();
        o.AddComponent<Explodable>();
    }
}
