// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): a plain
// replacement with only what the game's scripts call, plus the frame loop (Engine) that the host drives.
// It renders nothing and has no physics beyond Physics.Raycast; sounds are printed and recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's part for the game's scripts and tests. GameObjects register themselves in
    /// Engine.objects and components attach to them. Engine.Frame then advances one fixed 1/60 s
    /// step: Start, Update, coroutines, destroys and a pending scene load.
    /// </summary>
    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Only GameObjects can be destroyed here, because a component argument fails the cast,
        /// whereas Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            // The copy keeps the source's name, whereas Unity appends "(Clone)"; children of the
            // source are not copied here.
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // These are shallow copies, so fields that refer to the source's own objects still
            // point there, whereas Unity repoints references within the copied object to the copy.
            foreach (var c in source.components.Where(c => !(c is Transform)))
                copy.Attach((Component)c.MemberwiseClone());
            return copy as T;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                m.started = false;
                // Awake runs here even when the object is inactive, whereas Unity waits until the
                // object is first active.
                m.Call("Awake");
            }
            return c;
        }

        // Not called by the game: the host and tests find the scene's objects by name.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null)
                    return t.GetComponent<T>();
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, body = routine };
            if (r.Step())
                Engine.routines.Add(r);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        // Children keep their pose relative to the parent, so they move and turn with it.
        public Transform parent
        {
            get => parentTransform;
            set { var p = position; var r = rotation; parentTransform = value; position = p; rotation = r; }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * new Quaternion(N.Quaternion.CreateFromYawPitchRoll(yAngle * Mathf.Deg2Rad, xAngle * Mathf.Deg2Rad, zAngle * Mathf.Deg2Rad));
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    /// <summary>
    /// Keeps the bools only and plays no states; SetBool stores any name, whereas Unity warns about
    /// a parameter its controller lacks.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class Rigidbody : Component { }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public static readonly List<(string clip, float volume, float time)> played = new List<(string, float, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add((clip.name, volumeScale, Time.time));
            Console.WriteLine($"  sound {clip.name} volume {volumeScale} at {Time.time:0.00}s");
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 v => new N.Vector3(x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.v + b.v);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.v - b.v);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.v * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.v, b.v, Mathf.Clamp01(t)));
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.v, r.q));
        public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

        // The rotation that turns +z (forward) to the given direction, with y up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = N.Vector3.Normalize(forward.v);
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(f.X, f.Z), -MathF.Asin(f.Y), 0));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // A ray hits the nearest active object on a layer in the mask that it passes within 0.5 m of.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var d = N.Vector3.Normalize(direction.v);
            // Every active object on the mask can be hit, with or without a collider, whereas
            // Unity hits only colliders.
            foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0))
            {
                var to = (o.transform.position - origin).v;
                float along = N.Vector3.Dot(to, d);
                if (along >= 0 && along <= maxDistance && (to - d * along).Length() <= 0.5f)
                {
                    maxDistance = along;
                    hitInfo.transform = o.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;
        public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
        public static float PingPong(float t, float length) => length - Math.Abs(t - MathF.Floor(t / (2 * length)) * 2 * length - length);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step, whereas Unity's varies from frame to frame.
        /// </summary>
        public const float deltaTime = 1 / 60f;
        public static float time => Engine.frameCount * deltaTime;
    }

    public enum KeyCode { E, Q }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// A button or axis that was never pressed reads false or 0, whereas Unity throws
        /// ArgumentException for a name not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        // The host's side: a key or a named button goes down, or the mouse moves, for the next frame.
        public static void Press(KeyCode key) => keys.Add(key);
        public static void PressButton(string buttonName) => buttons.Add(buttonName);
        public static void MoveMouse(float x, float y) { axes["Mouse X"] = x; axes["Mouse Y"] = y; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static AsyncOperation LoadLevelAsync(int index) => Engine.loading = new Engine.SceneLoad { index = index };
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    // The host's side of the engine: it runs the frames of the open scene.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static SceneLoad loading;
        public static int frameCount;

        internal class SceneLoad : AsyncOperation { public int index; }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            float resumeAt;
            int startFrame;

            public bool Ready => frameCount > startFrame && Time.time >= resumeAt - 1e-4f;

            // Runs to the next yield; false when the routine has ended.
            public bool Step()
            {
                if (!body.MoveNext())
                    return false;
                startFrame = frameCount;
                // A yielded IEnumerator only waits one frame here, whereas Unity runs it as a
                // nested coroutine.
                resumeAt = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0);
                return true;
            }
        }

        // One frame, as Unity runs it: Start, Update, coroutines, then destroys and a pending scene load.
        public static void Frame()
        {
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in live.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in live.Where(b => b.isActiveAndEnabled))
                b.Call("Update");
            foreach (var r in routines.ToList())
                if (!objects.Contains(r.owner.gameObject) || !r.owner.gameObject.activeInHierarchy || (r.Ready && !r.Step()))
                    routines.Remove(r);
            // Objects leave without getting OnDisable or OnDestroy, both of which Unity sends.
            objects.RemoveAll(doomed.Contains);
            doomed.Clear();
            Input.keys.Clear();
            Input.buttons.Clear();
            Input.axes.Clear();
            frameCount++;
            if (loading != null)
            {
                var load = loading;
                loading = null;
                SceneManager.LoadScene(load.index);
                load.isDone = true;
            }
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            AudioSource.played.Clear();
            loading = null;
            frameCount = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes in the build, in order: the host registers a builder for each.
        public static readonly List<Action> scenesInBuild = new List<Action>();
        public static int activeScene = -1;

        /// <summary>
        /// Clears and rebuilds at once, whereas Unity finishes a LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(int index)
        {
            Engine.objects.Clear();
            Engine.routines.Clear();
            activeScene = index;
            scenesInBuild[index]();
            Console.WriteLine($"  scene {index} loaded");
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
