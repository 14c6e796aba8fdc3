// Stand-in for the Unity engine's built-in components and assets, written for this project:
// physics triggers and raycasts on boxes, camera, materials, audio, animation and particles.
// Nothing is drawn or heard; each keeps the state and timing its callers read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }

        internal override Bounds WorldBounds
        {
            get
            {
                var bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    var offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                    bounds.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, offset)));
                }
                return bounds;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        private static List<Collider> ActiveColliders()
        {
            var colliders = new List<Collider>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled)
                    colliders.Add(collider);
            }
            return colliders;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both sides when two boxes, one of them a trigger, start to overlap.
        /// </summary>
        internal static void DetectTriggers()
        {
            // Unlike Unity, no Rigidbody is needed and the layer collision matrix is not
            // consulted. Overlap is tested on world axis-aligned boxes rather than on the
            // colliders' shapes. Only OnTriggerEnter is sent, never OnTriggerStay or
            // OnTriggerExit.
            var colliders = ActiveColliders();
            var bounds = colliders.ConvertAll(c => c.WorldBounds);
            var current = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
                        continue;
                    current.Add((a, b));
                    if (!overlaps.Contains((a, b)))
                        entered.Add((a, b));
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(current);
            foreach (var (a, b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        private static void SendTrigger(Collider receiver, Collider other)
        {
            if (receiver == null || other == null || !receiver.gameObject.activeInHierarchy)
                return;
            foreach (var component in receiver.gameObject.components.ToArray())
                Engine.Send(component, "OnTriggerEnter", other);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            // Hits are tested against each collider's world axis-aligned box, not its actual shape
            // as in Unity.
            foreach (var collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.WorldBounds.IntersectRay(ray, out float distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            // Unity's Camera.main returns the first enabled camera tagged MainCamera, but this
            // stub ignores tags and takes any enabled camera.
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                        return camera;
                }
                return null;
            }
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public void Lerp(Material start, Material end, float t) => color = Color.Lerp(start.color, end.color, t);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }

        /// <summary>
        /// Both properties share one Material here, whereas in Unity the material getter gives the
        /// renderer its own copy of the shared material.
        /// </summary>
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1;
    }

    /// <summary>Keeps the play state; a clip that is not looped stops after its length.</summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }

        /// <summary>
        /// Pitch is not taken into account, unlike Unity, so a clip played at pitch 2 still counts
        /// as playing for its full length.
        /// </summary>
        public bool isPlaying => playing && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Pause() => playing = false;
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public float normalizedTime { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>
    /// Plays its clip when enabled; it is playing for the clip's length in scaled time or, looping,
    /// until stopped.
    /// </summary>
    public class Animation : Behaviour
    {
        private bool playing;
        private float startedAt;
        private AnimationState state;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string clipName] => clip != null && clip.name == clipName ? State : null;

        private AnimationState State => state ??= new AnimationState { wrapMode = clip.wrapMode };

        public bool isPlaying => playing && clip != null && (State.wrapMode == WrapMode.Loop || Time.time - startedAt < clip.length);

        public bool Play()
        {
            playing = clip != null;
            startedAt = Time.time;
            return playing;
        }

        public void Stop() => playing = false;

        private void OnEnable()
        {
            if (playAutomatically)
                Play();
        }

        private void OnDisable() => Stop();
    }

    /// <summary>Alive for one start lifetime after it is enabled.</summary>
    public class ParticleSystem : Component
    {
        private float lifetime = 1;
        private float enabledAt;

        public MainModule main => new MainModule(this);

        public bool IsAlive(bool withChildren = true) => Time.time - enabledAt < lifetime;

        private void OnEnable() => enabledAt = Time.time;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float startLifetimeMultiplier
            {
                get { return system.lifetime; }
                set { system.lifetime = value; }
            }
        }
    }
}
