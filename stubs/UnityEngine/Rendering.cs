// Stand-in for the Unity engine (4.x API): camera (with real projection maths), lights, renderers, materials, textures and settings; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera maths maps between world, viewport and screen points, sized by Screen or a target
    /// texture; lights, materials, renderers and settings are plain stored values, and nothing is
    /// rendered.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum TextureFormat { ARGB32 = 5 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    /// <summary>A perspective camera: the maths maps between world, viewport (0..1) and screen pixels.</summary>
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        /// <summary>
        /// Fixed here; Unity lets the near and far clip planes be set.
        /// </summary>
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public RenderTexture targetTexture { get; set; }

        private float ScreenW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float ScreenH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public int pixelWidth { get { return (int)(Mathf.Clamp01(rect.width) * ScreenW); } }
        public int pixelHeight { get { return (int)(Mathf.Clamp01(rect.height) * ScreenH); } }

        /// <summary>Width over height of the view; the pixel ratio until set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        /// <summary>No rendering runs here: the main camera, or else the first enabled one.</summary>
        public static Camera current
        {
            get
            {
                Camera m = main;
                if (m != null) return m;
                foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
                    if (c.enabled) return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
            float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + 0.5f * v.x / (v.z * ty * aspect), 0.5f + 0.5f * v.y / (v.z * ty), v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * ScreenW + v.x * pixelWidth, rect.y * ScreenH + v.y * pixelHeight, v.z);
        }

        /// <summary>The world point at viewport (x, y) that lies position.z units in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x * 2f - 1f) * ty * aspect * position.z, (position.y * 2f - 1f) * ty * position.z, position.z);
            return t.position + t.rotation * local;
        }

        /// <summary>Ray from the near plane through viewport point (x, y).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(p, p - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Math.Max(pixelWidth, 1), h = Math.Max(pixelHeight, 1);
            return ViewportPointToRay(new Vector3((position.x - rect.x * ScreenW) / w, (position.y - rect.y * ScreenH) / h, 0f));
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name; Unity returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        /// <summary>
        /// Internal here; Unity's Material(Shader) constructor is public.
        /// </summary>
        internal Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public Color GetColor(string propertyName) { object v; return m_Props.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { object v; return m_Props.TryGetValue(propertyName, out v) ? v as Texture : null; }
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own materials (a default one made on first use).</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) };
                return m_Materials[0];
            }
            set { m_Materials = new Material[] { value }; }
        }
        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Always the default empty box here; Unity computes it from the vertices and lets it be
        /// set.
        /// </summary>
        public Bounds bounds { get; }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Always null with no setter here; Unity's sharedMesh can be assigned.
        /// </summary>
        public Mesh sharedMesh { get; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A texture that keeps its pixels in memory.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[Math.Max(width * height, 0)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }
        /// <summary>
        /// Does nothing; Unity uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads from the active render target: nothing is drawn, so the pixels read are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Keeps only the size; depth and format are ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public class Font : Object { }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// These draw calls do nothing; Unity draws them in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class QualitySettings : Object
    {
        private static int s_Level = 3;

        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = index; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int shadowCascades { get; set; } = 1;
        public static float shadowDistance { get; set; } = 150f;
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static Material skybox { get; set; }
    }
}
