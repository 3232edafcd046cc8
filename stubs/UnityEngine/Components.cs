// Stand-in for Unity's built-in components: 2D physics without collision response (Rigidbody2D,
// colliders, Physics2D.Raycast, trigger and collision enter messages), the renderers and assets
// as plain data (nothing is drawn), Camera, audio, particles, Animator with states the scene code
// describes, AnimationCurve, and the Android bridge classes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float drag;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints2D constraints;

        /// <summary>
        /// Force mode adds force times the fixed time step to velocity as if the mass were 1; Unity
        /// divides both modes by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += new Vector2(0, Physics2D.gravity.y * gravityScale * dt);
                velocity *= 1f / (1f + drag * dt);
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The transform's scale and rotation are ignored, unlike Unity, where a box's world bounds
        /// include them.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, size); } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Only built-in names are known, so a layer named in the project's settings gives -1 here,
        /// where Unity returns its index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() { return Engine.FindAll<Collider2D>(false).Where(c => c.enabled).ToList(); }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        /// <summary>The nearest collider the ray enters within distance; one it starts inside is passed over.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D best = default(RaycastHit2D);
            best.distance = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                }
                // The direction is not normalized, so distance and the hit distance are in
                // multiples of its length rather than world units as in Unity, and a ray starting
                // inside a box is skipped where Unity by default hits it at distance zero.
                if (miss || tMin > tMax || tMin < 0 || tMin > distance || tMin >= best.distance) continue;
                best = new RaycastHit2D { collider = c, distance = tMin, point = origin + direction * tMin };
            }
            return best;
        }

        /// <summary>
        /// Only enter messages are sent; Unity also sends the stay and exit ones.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.FindAll<Rigidbody2D>(false).ToList()) rb.Integrate(dt);
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((!a.attachedRigidbody && !b.attachedRigidbody) || a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (!Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        if (b) b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                        if (b) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            touching = now;
        }
    }

    public class Sprite : Object
    {
        public Vector2 size;
        public static Sprite Create(string name, float width, float height) { return new Sprite { name = name, size = new Vector2(width, height) }; }
    }

    public class Material : Object { }
    public class Texture : Object { public int width, height; }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads a PNG's size from its header; false for anything else.</summary>
        public bool LoadImage(byte[] bytes)
        {
            // Unlike Unity's LoadImage, JPG data is refused and no pixels are kept.
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return true;
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds { get { return new Bounds(transform.position, sprite != null ? (Vector3)sprite.size : Vector3.zero); } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 9f / 16f;
        /// <summary>
        /// A disabled camera tagged MainCamera is still found, where Unity's Camera.main takes only
        /// an enabled one.
        /// </summary>
        public static Camera main { get { return Engine.FindAll<Camera>(false).FirstOrDefault(c => c.CompareTag("MainCamera")); } }
    }

    public class Canvas : Behaviour { }

    public class AudioClip : Object { public float length; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
            public float startLifetimeMultiplier;
        }
        public MainModule main = new MainModule { duration = 1f, startLifetimeMultiplier = 1f };
        public void Play() { }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>
    /// States stand for the game's animation clips: each can have a length, a value it drives over
    /// that length and an action at its end. A trigger plays the state of the same name, if any.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        class Clip { public float length; public Action end; public Action<float> drive; }

        public RuntimeAnimatorController runtimeAnimatorController;
        public string defaultState;
        Dictionary<string, Clip> states = new Dictionary<string, Clip>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public HashSet<string> triggers = new HashSet<string>();
        string[] current = new string[4];
        float elapsed;
        bool ended;

        public Animator State(string name, float length, Action end = null, Action<float> drive = null)
        {
            states[name] = new Clip { length = length, end = end, drive = drive };
            return this;
        }

        void OnEnable() { if (defaultState != null) Play(defaultState); }

        public void Play(string stateName, int layer = -1)
        {
            current[Math.Max(layer, 0)] = stateName;
            if (layer > 0) return;
            elapsed = 0;
            ended = false;
            if (states.TryGetValue(stateName, out Clip s)) s.drive?.Invoke(0);
        }

        internal void Advance(float dt)
        {
            if (!enabled || current[0] == null || ended || !states.TryGetValue(current[0], out Clip s)) return;
            elapsed += dt;
            float t = s.length > 0 ? Math.Min(elapsed / s.length, 1f) : 1f;
            s.drive?.Invoke(t);
            if (t >= 1f) { ended = true; s.end?.Invoke(); }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = current[layer] }; }
        public void SetTrigger(string name)
        {
            if (states.ContainsKey(name)) Play(name);
            else triggers.Add(name);
        }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys, held flat outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Unity interpolates with each key's tangents, so values between keys agree here only
        /// where tangents are linear.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>Java object handle; calls reach the device stand-in (AndroidDevice).</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>
        /// The class name is ignored: every handle sends its calls to the same AndroidDevice.Call,
        /// where Unity calls that Java object's method.
        /// </summary>
        public void Call(string methodName, params object[] args) { AndroidDevice.Call(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            object result = AndroidDevice.Call(methodName, args);
            return result == null ? default(T) : (T)result;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) where T : class
        {
            // Only the UnityPlayer activity is known; any other static field gives null instead of
            // its Java value.
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? new AndroidJavaObject("currentActivity") as T : null;
        }
    }
}
