// Stand-in for the Unity engine's built-in components (UnityEngine). Physics, navigation, cameras
// and animator parameters do their work here; renderers, lights, audio and particles only keep
// the values set on them, and what a player would see or hear is one Debug.Log line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The local box that the world bounds enclose.</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                Bounds box = LocalBox;
                Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = transform.TransformPoint(box.center + Vector3.Scale(box.extents, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
                    for (int k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], corner[k]); hi[k] = Math.Max(hi[k], corner[k]); }
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); } }
    }

    /// <summary>
    /// These keep Collider's zero-size box, so they take up no space here. In Unity, mesh and
    /// terrain colliders have their real shapes.
    /// </summary>
    public class MeshCollider : Collider { }
    public class WheelCollider : Collider { }
    public class TerrainCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The ray is tested against each enabled collider's world-aligned bounding box rather than
        /// its shape, and the hits are sorted nearest first. Unity tests the real shape and returns
        /// RaycastAll hits in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.IntersectRay(ray, out d) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 center;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public Vector2 center;
    }

    public class PolygonCollider2D : Collider2D
    {
        readonly Dictionary<int, Vector2[]> _paths = new Dictionary<int, Vector2[]>();
        public void SetPath(int index, Vector2[] points) { _paths[index] = points; }
        public Vector2[] GetPath(int index) { return _paths[index]; }
    }

    public class Rigidbody : Component { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public enum NavMeshPathStatus { PathComplete }

    /// <summary>No navigation mesh: an agent walks in a straight line to its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool _hasPath, _stopped;
        Vector3 _destination;

        public Vector3 velocity { get; private set; }
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public float remainingDistance { get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0; } }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            _stopped = false;
            return true;
        }

        public void Stop() { _stopped = true; velocity = Vector3.zero; }
        public void ResetPath() { _hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { ResetPath(); transform.position = position; return true; }

        internal void Move(float dt)
        {
            if (!enabled || !_hasPath || _stopped) { velocity = Vector3.zero; return; }
            Vector3 to = _destination - transform.position;
            float step = speed * dt;
            velocity = dt > 0 ? to.normalized * speed : Vector3.zero;
            if (new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            transform.position = to.magnitude <= step ? _destination : transform.position + to.normalized * step;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2 * position.x / Screen.width - 1) * Tan * Aspect, y = (2 * position.y / Screen.height - 1) * Tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        /// <summary>Where a world point shows on the screen; the host uses it to aim clicks.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((v.x / v.z / Tan / Aspect + 1) * Screen.width / 2, (v.y / v.z / Tan + 1) * Screen.height / 2, v.z);
        }
    }

    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

    /// <summary>Keeps its parameters, the state asked for and the IK targets; plays no animation.</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        internal readonly Dictionary<AvatarIKGoal, Vector3> IKPositions = new Dictionary<AvatarIKGoal, Vector3>();
        internal readonly Dictionary<AvatarIKGoal, Quaternion> IKRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        internal readonly Dictionary<AvatarIKGoal, float> IKPositionWeights = new Dictionary<AvatarIKGoal, float>();
        internal readonly Dictionary<AvatarIKGoal, float> IKRotationWeights = new Dictionary<AvatarIKGoal, float>();
        internal string State;
        internal float StateTime;
        internal Vector3 LookAtPosition;
        internal float LookAtWeight;

        public void SetBool(string name, bool value) { Bools[name] = value; }
        public bool GetBool(string name) { bool v; return Bools.TryGetValue(name, out v) && v; }
        /// <summary>
        /// A trigger is stored as a bool and stays true. In Unity, a transition that uses a trigger
        /// resets it.
        /// </summary>
        public void SetTrigger(string name) { Bools[name] = true; }
        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer, float normalizedTime) { State = stateName; StateTime = normalizedTime; }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void SetLookAtPosition(Vector3 position) { LookAtPosition = position; }
        public void SetLookAtWeight(float weight) { LookAtWeight = weight; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { IKPositions[goal] = position; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { IKRotations[goal] = rotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { IKPositionWeights[goal] = weight; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) { IKRotationWeights[goal] = weight; }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> _keys = new List<Keyframe>();
        public Keyframe[] keys { get { return _keys.ToArray(); } }
        /// <summary>
        /// A key at a time that is already taken is inserted as a second key. Unity adds no key in
        /// that case and returns -1.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int i = _keys.Count(k => k.time < time);
            _keys.Insert(i, new Keyframe(time, value));
            return i;
        }
    }

    public class AnimationClip : Object
    {
        internal readonly Dictionary<string, AnimationCurve> Curves = new Dictionary<string, AnimationCurve>();
        public WrapMode wrapMode;
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            Curves[relativePath + ":" + type.Name + "." + propertyName] = curve;
        }
    }

    public class Animation : Behaviour
    {
        internal readonly Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip;
        public void AddClip(AnimationClip clip, string newName) { Clips[newName] = clip; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Not used by the game: the host makes clips with it.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time, dopplerLevel = 1, panLevel = 1;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Audio: " + (clip != null ? clip.name : "(no clip)") + " plays at " + transform.position);
        }

        public void Pause() { isPlaying = false; Debug.Log("Audio: " + name + " paused"); }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object { }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        readonly Color[] _pixels;
        readonly int _width;
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { _width = width; _pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { _pixels[y * _width + x] = color; }
        /// <summary>
        /// This is empty here. Unity uploads the set pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture;
        public int renderQueue = 2000;
        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return _colors.TryGetValue(propertyName, out c) ? c : Color.white; }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        Material[] _materials;
        public bool enabled = true, receiveShadows = true, castShadows = true;

        /// <summary>
        /// This getter hands back the renderer's own array, and material is the same object as
        /// sharedMaterial. In Unity, materials and material give per-renderer copies, while
        /// sharedMaterial is the shared asset.
        /// </summary>
        public Material[] materials { get { return _materials ?? (_materials = new[] { new Material() }); } set { _materials = value; } }
        public Material sharedMaterial { get { return materials[0]; } set { materials = new[] { value }; } }
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public void SetVertexCount(int count) { Array.Resize(ref _positions, count); }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
    }

    public enum LightShadows { None }

    public class Light : Behaviour
    {
        public float intensity = 1, spotAngle = 30, range = 10;
        public Color color = Color.white;
        public LightShadows shadows;
    }

    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;
        public float startSize = 1, startSpeed = 5;
    }
}
