// Stand-in for Unity's rendering types, without drawing: cameras (Camera.main and a perspective
// WorldToViewportPoint), lights, renderers with their materials, shaders, textures and sprites.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = m_Orthographic ? m_OrthographicSize : p.z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Math.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        [SerializeField] LightShadows m_Shadows;
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        bool isInstanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Materials.FirstOrDefault(); } set { m_Materials = new[] { value }; } }
        public Material material
        {
            get
            {
                if (!isInstanced && m_Materials.Length > 0) { m_Materials = m_Materials.Select(m => m == null ? null : Instantiate(m)).ToArray(); isInstanced = true; }
                return m_Materials.FirstOrDefault();
            }
            set { m_Materials = new[] { value }; isInstanced = true; }
        }
        public Material[] materials
        {
            get { var m = material; return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); isInstanced = true; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;
        public float time { get { return m_Time; } set { m_Time = value; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop only set isPlaying here, and no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly string[] builtIn = { "Standard", "Unlit/Texture", "Unlit/Color", "Sprites/Default", "UI/Default", "Legacy Shaders/Diffuse" };
        internal static readonly List<string> known = new List<string>(builtIn);

        public static Shader Find(string name)
        {
            // Each call makes a new Shader object, so two finds of one name compare unequal,
            // unlike Unity, which returns the same shader. Only names in known are found.
            return known.Contains(name) ? new Shader { name = name } : null;
        }
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] Texture m_MainTexture;
        [SerializeField] Vector2 m_MainTextureOffset;
        Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { m_Shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) : this(source.m_Shader) { m_MainTexture = source.m_MainTexture; m_MainTextureOffset = source.m_MainTextureOffset; floats = new Dictionary<int, float>(source.floats); }
        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
        public Vector2 mainTextureOffset { get { return m_MainTextureOffset; } set { m_MainTextureOffset = value; } }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public float GetFloat(int nameID) { float v; return floats.TryGetValue(nameID, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        internal Material CloneMaterial() { var m = new Material(this); m.name = name; return m; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored here, while Unity's sprite keeps them as its rect and
        /// pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
