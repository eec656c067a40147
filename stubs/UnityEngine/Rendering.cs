// Stand-in for Unity's rendering types (Unity engine): cameras, renderers, meshes, materials,
// textures, sprites and lights hold the values set on them and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Always the main camera here; in Unity this is the camera now rendering, and null outside
        /// rendering.
        /// </summary>
        public static Camera current => main;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// A fixed value until set here; Unity's aspect follows the screen and camera rect until a
        /// script sets it.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>Perspective ray through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var viewport = new Vector3(pos.x / pixelWidth, pos.y / pixelHeight, pos.z);
            return ViewportPointToRay(viewport);
        }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((pos.x * 2f - 1f) * tan * aspect, (pos.y * 2f - 1f) * tan, 1f);
            // The ray starts at the camera's position here; in Unity it starts on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>The screen point (pixels, origin bottom left) a world position is seen at; z is its depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((local.x / (local.z * tan * aspect) + 1f) * 0.5f * pixelWidth, (local.y / (local.z * tan) + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>Goes back to the aspect of the screen.</summary>
        public void ResetAspect() => aspect = (float)pixelWidth / pixelHeight;

        /// <summary>
        /// Draws nothing here, unlike Unity, which renders the camera's view into its target.
        /// </summary>
        public void Render() { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public class Renderer : Component
    {
        private Material[] m_materials = { new Material((Shader)null) };
        private bool m_enabled = true;

        public bool enabled { get => m_enabled; set => m_enabled = value; }
        /// <summary>
        /// True whenever enabled and active here; Unity sets it only while some camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible => m_enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; } = true;

        /// <summary>
        /// Unity gives the renderer its own copy of the shared material on first read of material;
        /// here material and sharedMaterial are the same object, so changes reach every other user
        /// of it.
        /// </summary>
        public Material material
        {
            get => m_materials.Length > 0 ? m_materials[0] : null;
            set => m_materials = new[] { value };
        }

        public Material sharedMaterial
        {
            get => material;
            set => material = value;
        }

        public Material[] materials
        {
            get => m_materials;
            set => m_materials = value ?? new Material[0];
        }

        public Material[] sharedMaterials
        {
            get => m_materials;
            set => materials = value;
        }

        /// <summary>World bounds of the mesh on this object, or a point at its position.</summary>
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh ?? (this as SkinnedMeshRenderer)?.sharedMesh;
                if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
                foreach (var v in mesh.vertices) b.Encapsulate(transform.TransformPoint(v));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[2];

        public int positionCount
        {
            get => m_positions.Length;
            set => Array.Resize(ref m_positions, value);
        }

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;

        public Vector3 GetPosition(int index) => m_positions[index];

        /// <summary>
        /// Replaces the array, so positionCount becomes positions.Length; Unity copies into the
        /// existing positions and leaves positionCount as it was.
        /// </summary>
        public void SetPositions(Vector3[] positions) => m_positions = (Vector3[])positions.Clone();
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Returns the shared mesh itself; Unity copies the shared mesh on first access, so
            // changes here also reach other users of it.
            get => sharedMesh ?? (sharedMesh = new Mesh());
            set => sharedMesh = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return default;
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (var v in vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void SetTriangles(int[] inTriangles, int submesh) => triangles = inTriangles;
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; uv = new Vector2[0]; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always a new shader with that name; Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (var pair in source.m_properties) m_properties[pair.Key] = pair.Value;
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string property, Color value) => m_properties[property] = value;
        /// <summary>
        /// An int id is stored under its decimal text, so it is never found by the property name,
        /// unlike Unity, where the id from Shader.PropertyToID and the name reach the same value.
        /// </summary>
        public void SetColor(int property, Color value) => m_properties[property.ToString()] = value;
        public Color GetColor(string property) => m_properties.TryGetValue(property, out var v) && v is Color c ? c : Color.white;
        public Color GetColor(int property) => GetColor(property.ToString());
        public void SetFloat(string property, float value) => m_properties[property] = value;
        public void SetFloat(int property, float value) => m_properties[property.ToString()] = value;
        public float GetFloat(string property) => m_properties.TryGetValue(property, out var v) && v is float f ? f : 0f;
        public float GetFloat(int property) => GetFloat(property.ToString());
        public void SetInt(string property, int value) => m_properties[property] = value;
        public int GetInt(string property) => m_properties.TryGetValue(property, out var v) && v is int i ? i : 0;
        public void SetTexture(string property, Texture value) => m_properties[property] = value;
        public void SetTexture(int property, Texture value) => m_properties[property.ToString()] = value;
        public Texture GetTexture(string property) => m_properties.TryGetValue(property, out var v) ? v as Texture : null;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    /// <summary>Keeps its pixels in memory; LoadImage takes the size from a PNG or JPEG header.</summary>
    public sealed class Texture2D : Texture
    {
        private Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_pixels = new Color32[Math.Max(0, width * height)];
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }

        public void SetPixels32(Color32[] colors) => m_pixels = (Color32[])colors.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Reinitialize(int w, int h)
        {
            width = w;
            height = h;
            m_pixels = new Color32[w * h];
            return true;
        }

        /// <summary>Reads the image size from its header; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            int w = 0, h = 0;
            if (data[0] == 0x89 && data[1] == 0x50)
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + length;
                }
            }
            if (w <= 0 || h <= 0) return false;
            Reinitialize(w, h);
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public static RenderTexture active { get; set; }

        public bool Create() => true;

        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// Always centred at the origin here whatever the pivot; Unity shifts the sprite's bounds
        /// by its pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
            => Create(texture, rect, pivot, pixelsPerUnit);
    }

    /// <summary>The scene's sky and ambient light.</summary>
    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }
    public enum SpriteMeshType { FullRect, Tight }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public enum LightShadows { None, Hard, Soft }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public int length => keys.Length;

        public Keyframe this[int index] => keys[index];

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        /// <summary>
        /// A straight line here; Unity's curve eases in and out with flat tangents at both keys.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => Linear(timeStart, valueStart, timeEnd, valueEnd);

        /// <summary>Piecewise-linear between the keys.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
