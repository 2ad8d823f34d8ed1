// Stand-in for the Unity engine (UnityEngine): engine components. Cameras, lights, renderers,
// animators and particles hold their values and draw nothing; AudioSource keeps time so that a
// clip ends; colliders have simple bounds, and Physics works out rays, spheres and trigger
// enter/exit from positions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>A perspective ray through a screen point, from the camera's place.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = (p.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, ny = (p.y / Screen.height * 2 - 1) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            // A point behind the camera gives (-1, -1, depth) here. Unity still projects such a
            // point and returns mirrored screen coordinates with a negative z.
            if (l.z <= 0) return new Vector3(-1, -1, l.z);
            return new Vector3((l.x / l.z / (h * Screen.width / Screen.height) + 1) / 2 * Screen.width, (l.y / l.z / h + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public Material material { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        /// <summary>
        /// Here material and sharedMaterial return the same object, so a change made through either
        /// reaches every renderer that shares it. In Unity, reading material first gives this
        /// renderer its own copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] sharedMaterials { get => mats; set => mats = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        public string currentState = "";
        /// <summary>
        /// Only records the state name here; unlike Unity's Animator, no clip plays and nothing
        /// moves.
        /// </summary>
        public void Play(string stateName) => currentState = stateName;
        public void CrossFade(string stateName, float transitionDuration) => currentState = stateName;
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Interpolates linearly between neighbouring keys; for example, keys (0, 0) and (2, 10)
        /// give 5 at t = 1. Unity's curves use each key's tangents, so values between keys can
        /// differ.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[keys.Length - 1].value;
        }
    }
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public EmissionModule emission => new EmissionModule(this);
        internal float emissionRate = 10;
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rate { get => ps.emissionRate; set => ps.emissionRate = value.constant; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        public bool loop;
        float startedAt = -1, pausedAt = -1;

        public bool isPlaying => clip != null && startedAt >= 0 && pausedAt < 0 && (loop || Time.unscaledTime - startedAt < clip.length);
        public void Play() { startedAt = Time.unscaledTime; pausedAt = -1; }
        public void PlayDelayed(float delay) { startedAt = Time.unscaledTime + delay; pausedAt = -1; }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        public void Pause() { if (isPlaying) pausedAt = Time.unscaledTime; }
        public void UnPause() { if (pausedAt >= 0) { startedAt += Time.unscaledTime - pausedAt; pausedAt = -1; } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        public Vector3 center = new Vector3(0, 1, 0);
        /// <summary>
        /// Moves by the full motion through any collider and always returns None. Unity's
        /// CharacterController stops at colliders and reports the sides it touched.
        /// </summary>
        public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2, height, radius * 2));
    }
    public enum CollisionFlags { None = 0 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        /// <summary>The scaled box at its world centre, along the collider's own (turned) axes.</summary>
        Bounds Box
        {
            get
            {
                Bounds l = LocalBounds;
                Vector3 s = transform.lossyScale;
                Vector3 size = Vector3.Scale(l.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(l.center), size);
            }
        }
        /// <summary>As in Unity, the world box around the turned collider.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds b = Box;
                Quaternion r = transform.rotation;
                Vector3 x = r * new Vector3(b.extents.x, 0, 0), y = r * new Vector3(0, b.extents.y, 0), z = r * new Vector3(0, 0, b.extents.z);
                b.extents = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
                return b;
            }
        }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Moves => attachedRigidbody != null || this is CharacterController;
        /// <summary>The ray is met in the collider's own axes, so a turned box is hit where it stands.</summary>
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            Bounds b = Box;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            return b.IntersectRay(new Ray(b.center + inv * (ray.origin - b.center), inv * ray.direction), out distance);
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2);
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            float sq = (float)Math.Sqrt(disc), t = -b - sq;
            if (t < 0) t = -b + sq;
            if (t < 0) return false;
            distance = c <= 0 ? 0 : t;
            return true;
        }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2, height, radius * 2));
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>Where the ray met the collider's box, across its x and z, from 0 to 1.</summary>
        public Vector2 textureCoord
        {
            get
            {
                Bounds b = collider.bounds;
                // Unity returns a mesh's texture coordinate, and zero for any collider that is not
                // a MeshCollider. Here it is the hit point's place across the collider's world
                // box.
                return new Vector2(Mathf.InverseLerp(b.min.x, b.max.x, point.x), Mathf.InverseLerp(b.min.z, b.max.z, point.z));
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        static IEnumerable<Collider> Colliders() =>
            EngineHost.SceneObjects(false).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                // As in Unity, a collider around the ray's start is not hit (distance 0).
                if (InMask(c, layerMask) && c.Raycast(ray, out float d) && d > 0 && d <= maxDistance)
                {
                    Vector3 p = ray.GetPoint(d);
                    Vector3 n = p - c.bounds.center;
                    // The normal points from the box centre to the hit point, not out of the
                    // surface as in Unity. A ray that hits the top of a wide, flat box away from
                    // its centre therefore gets a slanted normal.
                    hits.Add(new RaycastHit { collider = c, distance = d, point = p, normal = n.sqrMagnitude > 0 ? n.normalized : -ray.direction });
                }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity) =>
            RaycastAll(new Ray(origin, direction), maxDistance);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity) =>
            RaycastAll(new Ray(origin, direction), maxDistance).Length > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance);

        /// <summary>
        /// The sphere is approximated by growing the collider's world box by the radius on every
        /// side. The layer mask is fixed to the default, and the normal is always opposite the cast
        /// direction rather than Unity's surface normal.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            var ray = new Ray(origin, direction);
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Colliders().Where(c => InMask(c, DefaultRaycastLayers)))
            {
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                // A collider that the sphere already overlaps where it starts is not hit, as in Unity.
                if (b.IntersectRay(ray, out float d) && d > 0 && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
                }
            }
            return best < float.MaxValue;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>One physics step: trigger enter, stay and exit between a moving collider and a trigger.</summary>
        internal static void Simulate()
        {
            var all = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all.Where(c => c.Moves))
            {
                Bounds ab = a.bounds;
                foreach (var b in all)
                    if (b != a && (a.isTrigger || b.isTrigger) && b.transform.root != a.transform.root && ab.Intersects(b.bounds))
                        now.Add(a.instanceId < b.instanceId || !b.Moves ? (a, b) : (b, a));
            }
            foreach (var p in now)
                Notify(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching.ToArray())
                if (!now.Contains(p))
                {
                    touching.Remove(p);
                    if (p.Item1 && p.Item2) Notify(p, "OnTriggerExit");
                }
            foreach (var p in now) touching.Add(p);
        }

        static void Notify((Collider a, Collider b) p, string message)
        {
            EngineHost.Send(p.a.gameObject, message, p.b);
            EngineHost.Send(p.b.gameObject, message, p.a);
        }
    }
}
