// Stand-in for the Unity engine that hosts the game's scripts: only the members that the game, the example
// and the tests call, doing the engine's plain work in simulated time; Engine is its own driver, in place
// of the engine's player loop. No renderer and no sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Like the engine's, a destroy takes effect at the end of a frame, the delay's or this one's.
        public static void Destroy(Object obj, float t = 0) => Engine.pending.Add((obj as GameObject, Engine.time + t));
        public static void DestroyImmediate(Object obj) => Engine.Remove(obj as GameObject);
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal bool kept;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable calls and no children, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = Vector3.one, eulerAngles;

        // Nothing here has a parent, so the local position is the position.
        public Vector3 localPosition { get => position; set => position = value; }

        // The game is flat: pointing the y axis turns the transform around z.
        public Vector3 up { set => eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI)); }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        /// <summary>
        /// Returns nothing here, where Unity's returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The max is exclusive.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, spatialBlend = 1;
        /// <summary>
        /// A plain field that Play and Stop set; Unity's isPlaying is read-only and turns false by
        /// itself when a clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Engine
    {
        /// <summary>
        /// Frames are a fixed 0.02 s apart, where Unity's frame time varies.
        /// </summary>
        public const float deltaTime = 0.02f;
        const float slack = 0.001f;
        public static float time;
        static int frame;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float at)> pending = new List<(GameObject, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static string activeScene;

        /// <summary>The host's part: builds the objects of the scene that LoadScene names.</summary>
        public static Action<string> buildScene;

        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float at; }

        public static void Advance(float seconds)
        {
            for (int n = (int)Math.Round(seconds / deltaTime); n > 0; n--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            time = ++frame * deltaTime;
            foreach (var behaviour in objects.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (var routine in routines.Where(r => r.at <= time + slack).ToArray())
            {
                if (routines.Contains(routine))
                {
                    Step(routine);
                }
            }
            DG.Tweening.Tween.UpdateAll(deltaTime);
            foreach (var due in pending.Where(p => p.at <= time + slack).ToArray())
            {
                pending.Remove(due);
                Remove(due.obj);
            }
        }

        /// <summary>Forgets every object, routine and tween, for a run that starts anew.</summary>
        public static void Reset()
        {
            objects.Clear();
            pending.Clear();
            routines.Clear();
            DG.Tweening.Tween.all.Clear();
            time = frame = 0;
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.steps.MoveNext())
            {
                routine.at = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
                routines.Add(routine);
            }
        }

        internal static void Remove(GameObject gameObject)
        {
            objects.Remove(gameObject);
            routines.RemoveAll(r => r.owner.gameObject == gameObject);
        }
    }
}

namespace UnityEngine.UI
{
    public class MaskableGraphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : MaskableGraphic { public Sprite sprite; }
    public class Text : MaskableGraphic { public string text; }
    public class Slider : MonoBehaviour { public float value; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>
        /// Builds the new scene at once, while Unity finishes loading it in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var gameObject in Engine.objects.Where(g => !g.kept).ToArray())
            {
                Engine.Remove(gameObject);
            }
            Engine.activeScene = sceneName;
            Engine.buildScene?.Invoke(sceneName);
        }
    }
}
