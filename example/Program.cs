// The example plays the engine's part: it builds each scene with the fields that its inspector would set
// (blank art: named sprites and clips), and makes each click's call as a wired button or slider would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the host's part for Engine.buildScene: Start makes the objects that outlive scene loads,
/// and Build makes a scene's objects each time SceneManager.LoadScene runs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every clip made by Clip, by name, so Program.Argument can turn a click's "correct+reward"
    /// into an AudioClip array.
    /// </summary>
    public static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Counts Build calls; Main compares it with its own copy to tell whether a click loaded a
    /// scene.
    /// </summary>
    public static int loads;

    /// <summary>Makes the persistent objects, as the game's first scene would, and enters "SelectLevel".</summary>
    public static void Start()
    {
        Engine.buildScene = Build;
        Make("GameManager").AddComponent<GameManager>().levelStages = new[] { 3, 2 };
        var sound = Make("SoundEffectsHelper").AddComponent<SoundEffectsHelper>();
        sound.sfxCorrect = Clip("correct", 1);
        sound.sfxWrong = Clip("wrong", 1);
        sound.sfxReward = Clip("reward", 1.5f);
        sound.sfxButton = Clip("button", 0.2f);
        sound.sfxRocket = Clip("rocket", 2);
        sound.sfxExplode = Clip("explode", 1);
        // LoadScene keeps only objects marked by DontDestroyOnLoad before calling Build; the frame
        // then runs the new scripts' Start and first Update.
        SceneManager.LoadScene("SelectLevel");
        Engine.Frame();
    }

    static AudioClip Clip(string name, float length) => clips[name] = new AudioClip { name = name, length = length };

    static Sprite[] Sprites(string prefix, int first, int count) =>
        Enumerable.Range(first, count).Select(i => new Sprite { name = prefix + i }).ToArray();

    static GameObject Make(string name, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    // Hidden at first, and scaled to nothing until it pops in.
    static GameObject Popup(string name)
    {
        var gameObject = Make(name);
        gameObject.SetActive(false);
        gameObject.transform.localScale = Vector3.zero;
        return gameObject;
    }

    /// <summary>
    /// A name that is neither SelectLevel nor starts with "GamePlay ", such as Menu, builds nothing
    /// but still counts as a load.
    /// </summary>
    static void Build(string scene)
    {
        loads++;
        int[] levelStages = GameManager.Instance.levelStages;
        if (scene == "SelectLevel")
        {
            var select = Make("SelectLevel").AddComponent<SelectLevel>();
            select.panelDistance = 800;
            select.activePage = 1;
            select.prevButton = Make("Prev");
            select.nextButton = Make("Next");
            select.pageIndicator = Make("Page").AddComponent<Text>();
            // One panel per level, 800 apart as panelDistance says: level 1 at x 0, level 2 at x
            // 800; the stage buttons, named like Level2Stage1, are separate objects.
            select.panels = Enumerable.Range(1, levelStages.Length).Select(level =>
            {
                for (int stage = 1; stage <= levelStages[level - 1]; stage++)
                {
                    Make("Level" + level + "Stage" + stage).AddComponent<StageButtonScript>().stageId = stage;
                }
                return Make("Level" + level, 800 * (level - 1));
            }).ToArray();
        }
        else if (scene.StartsWith("GamePlay "))
        {
            // "GamePlay 2" gives level 2 with its 2 stages; a suffix that is not a number, or a
            // level past levelStages, throws.
            int level = int.Parse(scene.Substring("GamePlay ".Length)), stages = levelStages[level - 1];
            var game = Make("GamePlay").AddComponent<RandomGamePlayManager>();
            game.AllMolecules = Enumerable.Range(0, 6).Select(i =>
            {
                var molecule = Make("Molecule" + i);
                molecule.SetActive(false);
                molecule.AddComponent<MoleculeScript>().id = i;
                return molecule;
            }).ToArray();
            // Stage s, counted from 0, gets molecule (level + 2s) mod 6 as its answer: level 1
            // gives 1, 3 and 5, level 2 gives 2 and 4.
            game.correctMols = Enumerable.Range(0, stages).Select(s => game.AllMolecules[(level + 2 * s) % 6]).ToArray();
            // Molecule counts start at 3 and grow by one per stage: 3, 4, 5 for level 1.
            game.totalMol = Enumerable.Range(3, stages).ToArray();
            // Seven pins from x -300 to 300 at y 200, more than the largest count of five.
            game.pinPoints = Enumerable.Range(0, 7).Select(i => Make("Pin" + i, 100 * i - 300, 200).transform).ToArray();
            game.bgImg = Make("Background").AddComponent<Image>();
            game.bgSprites = Sprites("Background" + level + "-", 1, stages);
            game.barImg = Make("Bar", 0, 450).AddComponent<Image>();
            game.barSprites = Sprites("Bar" + level + "-", 1, stages);
            game.rocket = Make("Rocket", 0, -400);
            game.gateL = Make("GateL", -100, -300);
            game.gateR = Make("GateR", 100, -300);
            game.explosion = Popup("Explosion");
            game.explosion.AddComponent<Image>();
            game.pausePanel = Popup("PausePanel");
            game.rewardPanel = Popup("RewardPanel");
            game.rewardPanel.AddComponent<Image>();
            game.totalAmmo = 3;
            game.ammos = Enumerable.Range(0, 3).Select(i => Make("Ammo" + i, 400 + 50 * i, -450)).ToArray();
            game.rewardSprites = Sprites("Reward", 0, 4);
            foreach (bool bgm in new[] { true, false })
            {
                var slider = Make(bgm ? "BGMSlider" : "SFXSlider", 400, bgm ? 400 : 350);
                var soundSlider = slider.AddComponent<SoundSlider>();
                soundSlider.slider = slider.AddComponent<Slider>();
                soundSlider.bgm = bgm;
            }
        }
    }
}

public static class Program
{
    /// <summary>
    /// Each command-line argument is one click, run in order after an implied "start"; after each,
    /// prints the active scene and what changed among active objects.
    /// </summary>
    static void Main(string[] clicks)
    {
        // Lets float.Parse and Convert.ChangeType read "0.5" with a dot whatever the machine's
        // culture, and prints numbers the same way.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var seen = new Dictionary<GameObject, Dictionary<string, string>>();
        int loads = 0;
        foreach (string click in clicks.Prepend("start"))
        {
            Console.WriteLine("> " + click);
            if (click == "start")
            {
                Scenes.Start();
            }
            else
            {
                Click(click);
            }
            Console.WriteLine($"  scene {SceneManager.GetActiveScene().name}{(Scenes.loads > loads ? " loaded" : "")}");
            var now = Engine.objects.Where(g => g.activeSelf).ToDictionary(g => g, Describe);
            foreach (var (gameObject, properties) in now)
            {
                // An object absent from the last snapshot is new in view, so all its properties
                // print, marked with +.
                bool shown = !seen.TryGetValue(gameObject, out var before);
                var changed = properties.Where(p => shown || before.GetValueOrDefault(p.Key) != p.Value).Select(p => p.Key + " " + p.Value);
                if (changed.Any())
                {
                    Console.WriteLine($"  {(shown ? "+ " : "")}{gameObject.name}: {string.Join(", ", changed)}");
                }
            }
            // An object active before but not now is hidden if still in Engine.objects, else
            // removed; removals are listed only when no scene loaded, so a load doesn't list every
            // old object.
            foreach (var gameObject in seen.Keys.Except(now.Keys))
            {
                bool kept = Engine.objects.Contains(gameObject);
                if (kept || Scenes.loads == loads)
                {
                    Console.WriteLine($"  - {gameObject.name} {(kept ? "hidden" : "gone")}");
                }
            }
            seen = now;
            loads = Scenes.loads;
        }
    }

    /// <summary>
    /// Forms: "wait:1.5" runs that many seconds of frames; "GamePlay.LaunchRocket:Pin3" calls
    /// LaunchRocket on the active GamePlay object; without a dot the one name serves as both object
    /// and method.
    /// </summary>
    static void Click(string click)
    {
        if (click.StartsWith("wait:"))
        {
            Engine.Advance(float.Parse(click.Substring(5)));
            return;
        }
        string[] call = click.Split(':', 2), target = call[0].Split('.', 2);
        string[] args = call.Length > 1 ? call[1].Split(',') : new string[0];
        var gameObject = GameObject.Find(target[0]);
        // The first component with a public method of that name takes the click; Find skips
        // inactive objects, so an absent or hidden object yields no components.
        foreach (var component in gameObject?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0])
        {
            var method = component.GetType().GetMethod(target.Last());
            if (method == null)
            {
                continue;
            }
            var parameters = method.GetParameters();
            if (parameters.Length == 0 && args.Length == 1)
            {
                // A slider's change is wired to a method without parameters that reads the new value.
                gameObject.GetComponent<Slider>().value = float.Parse(args[0]);
            }
            try
            {
                // Too few arguments throw while the array is built, inside the try, and are
                // reported; extra ones are ignored.
                method.Invoke(component, parameters.Select((p, i) => Argument(args[i], p.ParameterType)).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine($"  {click} failed: {(e.InnerException ?? e).Message}");
            }
            // A frame follows every call, failed or not, so newly made scripts get Start and
            // queued effects move on.
            Engine.Frame();
            return;
        }
        Console.WriteLine($"  no object {target[0]} here with a method {target.Last()}");
    }

    /// <summary>
    /// Converts by parameter type: a Transform from an active object's name, AudioClip[] from clip
    /// names joined by +, anything else by Convert.ChangeType, e.g. "0.3" to float 0.3.
    /// </summary>
    static object Argument(string arg, Type type) =>
        type == typeof(Transform) ? GameObject.Find(arg).transform
        : type == typeof(AudioClip[]) ? arg.Split('+').Select(name => Scenes.clips[name]).ToArray()
        : Convert.ChangeType(arg, type);

    static Dictionary<string, string> Describe(GameObject gameObject)
    {
        var properties = new Dictionary<string, string>
        {
            ["position"] = gameObject.transform.position.ToString(),
            ["scale"] = gameObject.transform.localScale.ToString(),
            ["rotation"] = gameObject.transform.eulerAngles.ToString(),
        };
        foreach (var component in gameObject.GetComponents<Component>())
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Nulls and references to objects or components are left out, assets show by name,
                // arrays only when their elements are primitive (totalMol as "3 4 5"), and
                // anything else by ToString.
                string text = field.GetValue(component) switch
                {
                    null or GameObject or Component => null,
                    Object named => named.name,
                    Array array => array.GetType().GetElementType().IsPrimitive ? string.Join(" ", array.Cast<object>()) : null,
                    var value => value.ToString(),
                };
                if (text != null)
                {
                    properties[component.GetType().Name + "." + field.Name] = text;
                }
            }
        }
        return properties;
    }
}
