// Stand-in for Unity's renderers, camera, physics, animator and audio components: only what src/ uses.
// Nothing is drawn or heard; the components keep the state the scripts set and answer what they ask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Not a Unity API. It reads only the width and height, stored big-endian at bytes 16 to 23
        /// of a PNG header, and keeps no pixels; any other file gives a 1 by 1 texture.
        /// </summary>
        internal static Texture2D FromFile(string file)
        {
            var b = File.ReadAllBytes(file);
            bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            return png ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : new Texture2D(1, 1);
        }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        /// <summary>
        /// The pivot is ignored and the bounds stay centred on zero, while Unity's sprite bounds
        /// shift with the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
        public int sortingOrder;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                // Rotation is ignored here, unlike Unity's world-space bounds, which grow to hold
                // a rotated sprite.
                var s = transform.lossyScale; var size = sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.LiveComponents(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }
        float Aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Always treats the camera as orthographic and unrotated, where Unity uses its projection
        /// and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * Aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * Aspect) + 0.5f) * Screen.width,
                               ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    // ---- 3D physics: box colliders hit by rays ----
    public class Collider : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            var all = RaycastAll(ray, maxDistance);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Engine.LiveComponents(typeof(Collider)))
                if (Slab(ray, c.bounds, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d });
            return hits.OrderBy(h => h.distance).ToArray();
        }
        static bool Slab(Ray r, Bounds b, out float dist)
        {
            // tmin starts at 0, so a ray whose origin lies inside a box hits it at distance 0;
            // Unity's Raycast does not report a collider the ray starts inside.
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) { dist = 0; return false; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2)); tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            dist = tmin;
            return tmin <= tmax;
        }
    }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
        void FixedUpdateBody()
        {
            // Runs once per frame with the frame's deltaTime, with no mass, drag or collisions,
            // unlike Unity's fixed-step solver.
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
        internal static void Simulate() { foreach (Rigidbody rb in Engine.LiveComponents(typeof(Rigidbody))) rb.FixedUpdateBody(); }
    }

    // ---- 2D physics: point tests ----
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public virtual bool OverlapPoint(Vector2 p) { return bounds.Contains(new Vector3(p.x, p.y, bounds.center.z)); }
        protected Vector3 World(Vector2 local) { return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0)); }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(World(Vector2.zero), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get { var r = radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y)); return new Bounds(World(Vector2.zero), new Vector3(2 * r, 2 * r, 0)); }
        }
        public override bool OverlapPoint(Vector2 p) { var c = bounds.center; return new Vector2(p.x - c.x, p.y - c.y).magnitude <= bounds.extents.x; }
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        Vector3[] WorldPoints { get { return points.Select(World).ToArray(); } }
        public override Bounds bounds
        {
            get
            {
                var w = WorldPoints;
                if (w.Length == 0) return base.bounds;
                var b = new Bounds(w[0], Vector3.zero);
                foreach (var p in w) b.Encapsulate(p);
                return b;
            }
        }
        public override bool OverlapPoint(Vector2 p)
        {
            var w = WorldPoints;
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x) inside = !inside;
            return inside;
        }
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }
    public static class Physics2D
    {
        /// <summary>With a zero direction, as src/ uses it: the collider under the point (nearest the camera first).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored, so only a zero direction behaves as it does in Unity.
            var hit = Engine.LiveComponents(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }

    // ---- Animator: parameters and a current state; the controller's part is the host's ----
    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) { return name == n || (name != null && name.EndsWith("." + n)); }
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        public float speed = 1f;
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) { return parameters.TryGetValue(n, out var v) && v is bool b && b; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) { return parameters.TryGetValue(n, out var v) && v is int i ? i : 0; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public float GetFloat(string n) { return parameters.TryGetValue(n, out var v) && v is float f ? f : 0f; }
        /// <summary>
        /// Only records the name for GetCurrentAnimatorStateInfo; no controller runs in this stub,
        /// so speed and the parameters drive nothing.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { name = state }; }
    }
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // ---- Audio: state only; no sound is made ----
    public class AudioClip : Object { }
    public class AudioListener : Behaviour { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, time;
        public bool loop;
        bool playing, paused;
        /// <summary>Host: the clips and volumes PlayOneShot was asked to play.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public bool isPlaying { get { return playing && !paused; } }
        /// <summary>As Unity: a position set while stopped takes effect when playback begins; Play while playing restarts.</summary>
        public void Play() { if (clip == null) return; if (isPlaying) time = 0; playing = true; paused = false; }
        /// <summary>
        /// The delay is ignored and play starts at once. Time never advances, so a non-looping clip
        /// stays playing until Stop, where Unity would end it.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = paused = false; time = 0; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots.Add(new KeyValuePair<AudioClip, float>(c, volumeScale)); }
    }
}
