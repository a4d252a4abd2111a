// Stand-in for Unity's engine types (UnityEngine, its Audio, Events, SceneManagement and URP namespaces) and TextMeshPro:
// only the members that src/ calls. No renderer, no physics shapes, no audio output; Engine.cs runs the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

#pragma warning disable CS0660, CS0661 // equality is by reference, as in Unity; only a destroyed object also equals null
    public class Object {
        public string name = "";
        internal bool destroyed;

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object => Engine.Copy(original, parent);
        public static void Destroy(Object obj, float t = 0) => Engine.Doom(obj, t);
        public override string ToString() => name;
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) {
            activeSelf = value;
            Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value = null) {
            foreach (var component in components.ToList()) Engine.Send(component, methodName, value);
        }
    }

    public class Component : Object {
        internal GameObject go;
        internal bool awoken, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public bool TryGetComponent<T>(out T component) {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Engine.Fill(Activator.CreateInstance(typeof(T), true));
    }

    // World position is the parent's position plus the local one: the hierarchy has no rotation or scale.
    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new();

        public Transform parent => parentTransform;
        public int childCount => children.Count;

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent) {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub, unlike Unity, where fixedDeltaTime defaults to
        /// 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1;
        public static float timeSinceLevelLoad { get; internal set; }
        internal static float time, unscaledDeltaTime;
    }

    public static class Mathf {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180f;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Exp(float f) => MathF.Exp(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random {
        static readonly System.Random Source = new();
        public static int Range(int minInclusive, int maxExclusive) => Source.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble never returns 1, so the float overload here never yields maxInclusive, unlike
        /// Unity, where both ends of the float range are inclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Source.NextDouble() * (maxInclusive - minInclusive);
    }

    [Serializable]
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new(1, 1);
        public static Vector2 right => new(1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    [Serializable]
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1);
        public static Vector3 down => new(0, -1);
        public static Vector3 left => new(-1, 0);
        public static Vector3 right => new(1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // A rotation about z is all the game makes.
    [Serializable]
    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new Vector3(x, y, z) };

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            var angle = q.eulerAngles.z * MathF.PI / 180;
            return new Vector3(v.x * MathF.Cos(angle) - v.y * MathF.Sin(angle), v.x * MathF.Sin(angle) + v.y * MathF.Cos(angle), v.z);
        }
    }

    [Serializable]
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new(1, 1, 1);
    }

    public static class Debug {
        public static void Log(object message) => Engine.Output($"{message}");
        public static void LogWarning(object message) => Engine.Output($"warning: {message}");
        public static void LogError(object message) => Engine.Output($"error: {message}");
    }

    public static class Application {
        public static void Quit() {
            Engine.Quitting = true;
            Engine.Output("quit");
        }
    }

    public class Display {
        public static Display main { get; } = new();
        /// <summary>
        /// Always 1920 in this stub, unlike Unity, which reports the display's actual rendering
        /// width.
        /// </summary>
        public int renderingWidth => 1920;
    }

    public class Camera : Behaviour {
        /// <summary>
        /// Here main is whichever Camera ran Awake last, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get; private set; }
        public float fieldOfView = 60;
        void Awake() => main = this;
    }

    public class Shader {
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object {
        readonly Dictionary<int, float> floats = new();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0;
    }

    public class Renderer : Component {
        Material instance;
        public Material material => instance ??= new Material();
        public int rendererPriority;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class PhysicsMaterial2D : Object { }

    public class Rigidbody2D : Component {
        public Vector2 linearVelocity;
        public float gravityScale = 1;
        public PhysicsMaterial2D sharedMaterial;
    }

    public abstract class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    // What the host hands to OnCollisionEnter2D: the body and collider of the object that was hit.
    public class Collision2D {
        public readonly Rigidbody2D rigidbody;
        public readonly Collider2D collider;

        public Collision2D(GameObject other) {
            rigidbody = other.GetComponent<Rigidbody2D>();
            collider = other.GetComponent<Collider2D>();
        }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once set, isPlaying never goes back to false in this stub, unlike Unity, where a
        /// non-looping system stops playing when its particles are done.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioClip : AudioResource {
        public float length { get; private set; }

        /// <summary>
        /// Only the name and the length are kept, with length = lengthSamples / frequency (44100
        /// samples at 44100 Hz gives 1 second). Channels and stream are ignored and no sample data
        /// is held, unlike Unity, which allocates the clip's samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays its clip for the clip's length (real time), or on and on when it loops; the host prints each start.
    public class AudioSource : Behaviour {
        public AudioResource resource;
        public bool playOnAwake, loop;
        public float volume = 1;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() {
            if (resource is not AudioClip clip) return;
            isPlaying = true;
            Engine.Output($"♪ {clip.name} on {gameObject.name}");
        }

        public void Stop() {
            isPlaying = false;
            time = 0;
        }

        void Awake() {
            if (playOnAwake) Play();
        }

        void Update() {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            var length = (resource as AudioClip)?.length ?? 0;
            if (time < length) return;
            if (loop && length > 0) time %= length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio {
    public class AudioResource : Object { }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners that point at an object being instantiated are pointed at its copy, as Unity's persistent calls are.
    [Serializable]
    public class UnityEvent {
        /// <summary>
        /// Listeners from AddListener go into this serialized list in the stub, unlike Unity, which
        /// keeps runtime listeners apart from serialized persistent calls and does not carry them
        /// over on Instantiate.
        /// </summary>
        [SerializeField] private List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() {
            foreach (var call in calls.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> {
        [SerializeField] private List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) {
            foreach (var call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Rendering.Universal {
    public class UniversalAdditionalCameraData : Behaviour {
        public bool renderPostProcessing;
    }
}

namespace TMPro {
    using UnityEngine;

    // Holds its text with the rich-text tags in it; nothing renders it.
    public class TextMeshPro : Behaviour {
        public string text = "";
        public Color color = Color.white;

        public float alpha {
            get => color.a;
            set => color.a = value;
        }
    }
}
