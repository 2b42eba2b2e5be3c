// Stand-in for Unity's rendering, audio, animation and effect components. Drawing does nothing: these hold
// the values the game's scripts set and read (materials, bounds, meshes, playing flags, animator parameters).
// Not Unity; written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        [NotCopied] Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
        public void SetPixel(int x, int y, Color color) { pixels[(x, y)] = color; }
        public void Apply() { }
        internal override Object CloneObject()
        {
            Texture2D t = (Texture2D)base.CloneObject();
            t.pixels = new Dictionary<(int, int), Color>(pixels);
            return t;
        }
    }

    public class RenderTexture : Texture { }
    public class Sprite : Object { }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here, whereas Unity copies the source into the destination, through the
        /// material when one is given.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest) { }
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;
        public Shader shader;
        [NotCopied] Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; shader = source.shader; floats = new Dictionary<string, float>(source.floats); }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0f; }
        internal override Object CloneObject() { return new Material(this) { name = name }; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector2[] uv;
        public int[] triangles = new int[0];
        public Vector3[] normals;
        public Bounds bounds;

        public Vector3[] vertices { get { return verts; } set { verts = value; RecalculateBounds(); } }
        public void Clear() { verts = new Vector3[0]; triangles = new int[0]; uv = null; normals = null; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            bounds = verts.Length == 0 ? new Bounds()
                : Bounds.FromMinMax(verts.Aggregate(Vector3.Min), verts.Aggregate(Vector3.Max));
        }
        /// <summary>
        /// Sets every normal to straight up, unlike Unity, which computes normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { normals = verts.Select(v => Vector3.up).ToArray(); }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material sharedMat;
        [NotCopied] bool ownMaterial;
        /// <summary>Set in a prefab where the object has no mesh to take bounds from.</summary>
        public Bounds localBounds;

        public Material sharedMaterial { get { return sharedMat; } set { sharedMat = value; } }
        /// <summary>As in Unity, the first read gives this renderer its own copy.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMat = sharedMat == null ? new Material() : (Material)sharedMat.CloneObject();
                    ownMaterial = true;
                }
                return sharedMat;
            }
            set { sharedMat = value; ownMaterial = true; }
        }
        /// <summary>
        /// Always a single element, the copy from material, whereas Unity returns one material for
        /// each of the renderer's submeshes.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }

        internal virtual Mesh BoundsMesh()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f == null ? null : f.sharedMesh;
        }

        public Bounds bounds
        {
            get
            {
                Mesh m = BoundsMesh();
                Bounds local = m != null ? m.bounds : localBounds;
                return Physics.WorldBox(transform, local);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        internal override Mesh BoundsMesh() { return sharedMesh; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        public int pixelWidth { get { return Screen.width; } }
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startLifetime = 5f;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class Animator : Behaviour
    {
        [NotCopied] Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The delay is ignored and the source counts as playing at once, unlike Unity, which
        /// starts playback after the delay.
        /// </summary>
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>UI objects carry a RectTransform; one is put in place when first asked for.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Type type;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        public float value;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NotCopied] Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Accepts any name and always returns true, unlike Unity, which returns false for a name
        /// that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        /// <summary>
        /// Returns false until the name has been set, whereas Unity returns the current value of
        /// any exposed parameter.
        /// </summary>
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Named by a using in GlobalValues; no member is called.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Named by a using in CanvasManager; no member is called.</summary>
    public class EventSystem { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToList()) c(arg0); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in calls.ToList()) c(arg0, arg1); }
    }
}
