// Stand-in for the Unity engine, which does not run here: only what src/ and example/ call.
// Engine is the host's side: the scene's objects, the build order and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public static Vector2 zero => new Vector2(0, 0);
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public static Vector3 left => new Vector3(-1, 0, 0);
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return a * (1 - t) + b * t;
    }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public static Color black => new Color(0, 0, 0, 1);
}

public struct Bounds
{
    public Vector3 size;
}

public enum KeyCode { Escape, Delete }

public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

public class Object
{
    internal bool dead;

    // An Object tests false once destroyed.
    public static implicit operator bool(Object o) => o != null && !o.dead;

    /// <summary>
    /// Copies only the root object's components, shallowly, with no child objects, and ignores the
    /// rotation; Unity clones the whole hierarchy and applies the rotation.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)");
        copy.tag = original.tag;
        copy.transform.position = position;
        foreach (var c in original.components)
        {
            var k = (Component)c.MemberwiseClone();
            k.gameObject = copy;
            k.awake = k.started = false;
            copy.components.Add(k);
        }
        return copy;
    }

    /// <summary>
    /// Takes effect at once here, whereas Unity's Destroy waits for the end of the frame. A
    /// Component passed in matches no object here, so nothing is removed, unlike Unity, which
    /// removes that component.
    /// </summary>
    public static void Destroy(Object obj) => DestroyImmediate(obj);

    public static void Destroy(Object obj, float t) => Engine.Later(t, obj, () => DestroyImmediate(obj));

    // Destroys the object with all objects below it.
    public static void DestroyImmediate(Object obj)
    {
        foreach (var o in Engine.objects.Where(o => o.Within(g => g == obj)).ToList())
        {
            o.dead = true;
            o.components.ForEach(c => c.dead = true);
            Engine.objects.Remove(o);
        }
    }

    /// <summary>
    /// Throws on a component here, while Unity also accepts a component and keeps its object.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool awake, started;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) => Engine.Later(time, this, () => Engine.Send(this, methodName));
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public Transform transform = new Transform();
    internal List<Component> components = new List<Component>();
    internal bool active = true, enabledSent, keep;

    public GameObject(string name)
    {
        this.name = name;
        transform.gameObject = this;
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;

    public void SetActive(bool value)
    {
        active = value;
        enabledSent = enabledSent && value;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Awake and OnEnable wait for the next Engine.Frame here, while Unity calls them inside
    /// AddComponent on an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T();
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(o => o.tag == tag).ToArray();

    // True when this object or one above it fits.
    internal bool Within(Func<GameObject, bool> fits)
    {
        for (var t = transform; t != null; t = t.parent)
        {
            if (fits(t.gameObject))
            {
                return true;
            }
        }
        return false;
    }
}

public class Transform
{
    public Vector3 position;
    public Transform parent;
    public GameObject gameObject;
    public void Translate(Vector3 translation) => position = position + translation;
}

// A box: the object's position plus or minus half its size.
public class Collider2D : Behaviour
{
    public Vector2 size = new Vector2(1, 1);
    public Bounds bounds => new Bounds { size = new Vector3(size.x, size.y, 0) };
    internal bool Meets(Vector2 p, Vector2 s) => Math.Abs(p.x - transform.position.x) * 2 < size.x + s.x && Math.Abs(p.y - transform.position.y) * 2 < size.y + s.y;
}

public class Collision2D
{
    public Collider2D collider;
    public Transform transform => collider.transform;
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    /// <summary>
    /// The direction is ignored: the hit is the first enabled collider covering the origin, where
    /// Unity casts a ray along direction.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = Engine.At(origin) };
}

public class Rigidbody2D : Component
{
    public RigidbodyConstraints2D constraints;
}

public class Effector2D : Behaviour
{
}

public class SpriteRenderer : Component
{
    public Color color = new Color(1, 1, 1, 1);
}

public class AudioSource : Component
{
    public float volume = 1;
    public void Play() => Console.WriteLine("sound: " + gameObject.name);
    public void Stop() => Console.WriteLine("sound stops: " + gameObject.name);
}

public class Camera
{
    public static Camera main = new Camera();
    /// <summary>
    /// Returns the point unchanged, unlike Unity's camera projection.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}

public static class Input
{
    public static Vector3 mousePosition;
    internal static bool click;
    internal static KeyCode? key;
    public static bool GetMouseButtonDown(int button) => button == 0 && click;
    public static bool GetMouseButtonUp(int button) => button == 0 && click;
    public static bool GetKeyDown(KeyCode k) => key == k;
}

public static class Time
{
    public static float deltaTime, timeScale = 1, timeSinceLevelLoad;
}

public static class PlayerPrefs
{
    /// <summary>
    /// Kept in memory only, unlike Unity, which saves them.
    /// </summary>
    static Dictionary<string, int> ints = new Dictionary<string, int>();
    public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}

public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    public static string[] scenes;
    public static Action<string> build;
    public static int scene;
    public static bool quit;
    static float now;
    static List<(float due, Object owner, Action act)> later = new List<(float, Object, Action)>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    // Takes a host-made object out of the scene, to serve as a prefab.
    public static GameObject Prefab(GameObject go)
    {
        objects.Remove(go);
        return go;
    }

    // The left button goes down and up at a screen point, in the next frame.
    public static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.click = true;
    }

    public static void Press(KeyCode k) => Input.key = k;

    internal static List<GameObject> Live() => objects.Where(o => o.active).ToList();

    internal static IEnumerable<Collider2D> Colliders() => Live().SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.enabled);

    internal static Collider2D At(Vector2 p) => Colliders().FirstOrDefault(c => c.Meets(p, Vector2.zero));

    internal static void Later(float t, Object owner, Action act) => later.Add((now + t, owner, act));

    // Calls an engine message, public or private, where the component has it.
    internal static void Send(Component c, string message, params object[] args)
    {
        if (c)
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
        }
    }

    static void Send(GameObject o, string message, params object[] args) => o.components.ToList().ForEach(c => Send(c, message, args));

    public static void Frame()
    {
        // A fixed 0.02 s times timeScale here; Unity measures the real frame time.
        Time.deltaTime = 0.02f * Time.timeScale;
        now += Time.deltaTime;
        Time.timeSinceLevelLoad += Time.deltaTime;
        foreach (var o in Live().Where(o => !o.enabledSent))
        {
            o.enabledSent = true;
            foreach (var c in o.components.ToList())
            {
                if (!c.awake)
                {
                    c.awake = true;
                    Send(c, "Awake");
                }
                Send(c, "OnEnable");
            }
        }
        foreach (var c in Live().SelectMany(o => o.components).Where(c => !c.started).ToList())
        {
            if (c && c.gameObject.active)
            {
                c.started = true;
                Send(c, "Start");
            }
        }
        var cs = Colliders().ToList();
        var met = new HashSet<(Collider2D, Collider2D)>();
        foreach (var a in cs)
        {
            // Overlapping boxes collide here with no Rigidbody2D, which Unity requires on one of
            // them.
            foreach (var b in cs.Where(b => b.gameObject != a.gameObject && b.Meets(a.transform.position, a.size)))
            {
                met.Add((a, b));
                if (!touching.Contains((a, b)) && b)
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                }
            }
        }
        touching = met;
        var under = Input.click ? At(Input.mousePosition) : null;
        if (under)
        {
            Send(under.gameObject, "OnMouseDown");
        }
        foreach (var c in Live().SelectMany(o => o.components).Where(c => c is MonoBehaviour && c.started).ToList())
        {
            if (c.gameObject.active)
            {
                Send(c, "Update");
            }
        }
        foreach (var l in later.Where(l => l.due <= now).OrderBy(l => l.due).ToList())
        {
            later.Remove(l);
            if (l.owner)
            {
                l.act();
            }
        }
        Input.click = false;
        Input.key = null;
    }
}
