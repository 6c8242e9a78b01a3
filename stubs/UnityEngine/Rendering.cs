// Stand-in for Unity's renderers, meshes, materials, shaders, lights, render settings and gizmos: nothing is drawn
// (a change of the ambient light is printed), but the data the game builds (mesh arrays, material assignments
// and values) is kept as Unity keeps it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                var list = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1];
                list[0] = value;
                _materials = list;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like Unity, reading `material`/`materials` gives this renderer its own copies of the shared ones.
        public Material material { get { return Instance(0); } set { sharedMaterial = value; } }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++) Instance(i);
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int index)
        {
            if (index >= _materials.Length || _materials[index] == null) return null;
            var m = _materials[index];
            if (!ReferenceEquals(m.owner, this))
                _materials[index] = m = new Material(m) { name = m.name + " (Instance)", owner = this };
            return m;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class SpriteMask : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                // Reading mesh hands back sharedMesh itself and creates an empty one only when
                // none is set, unlike Unity, which first replaces a shared mesh with this filter's
                // own copy; so edits made through mesh here reach every filter that shares that
                // mesh.
                if (sharedMesh == null) sharedMesh = new Mesh();
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                value = value ?? new Vector3[0];
                foreach (var index in _triangles)
                    if (index >= value.Length)
                    {
                        Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                        return;
                    }
                bool first = _vertices.Length == 0;
                if (_normals.Length > 0) Array.Resize(ref _normals, value.Length);
                if (_uv.Length > 0) Array.Resize(ref _uv, value.Length);
                _vertices = (Vector3[])value.Clone();
                if (first) RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                value = value ?? new int[0];
                if (value.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (var index in value)
                    if (index < 0 || index >= _vertices.Length)
                    {
                        Debug.LogError($"Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: {value.Length}, VertexCount: {_vertices.Length}");
                        return;
                    }
                _triangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { if (Fits(value, "normals")) _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { if (Fits(value, "uv")) _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        // An empty array clears the channel; any other length must match the vertex count.
        bool Fits(Array value, string channel)
        {
            if (value == null || value.Length == 0 || value.Length == _vertices.Length) return true;
            Debug.LogError($"Mesh.{channel} is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }

        // The metric only steers texture streaming, which renders nothing here.
        public void RecalculateUVDistributionMetrics(float uvAreaThreshold = 1e-9f) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        internal Renderer owner;

        Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._floats) _floats[p.Key] = p.Value;
            foreach (var p in source._colors) _colors[p.Key] = p.Value;
            foreach (var p in source._textures) _textures[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return _colors.TryGetValue("_Color", out var c) ? c : Color.white; }
            set { _colors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return _textures.TryGetValue("_MainTex", out var t) ? t : null; }
            set { _textures["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static Shader Find(string name)
        {
            // An unknown name still yields a new, empty shader, unlike Unity, where Shader.Find
            // returns null when no shader has that name.
            if (!found.TryGetValue(name, out var shader) || !shader) found[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }

    public sealed class Sprite : Object { }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class ReflectionProbe : Behaviour { }

    public static class RenderSettings
    {
        static float _ambientIntensity = 1f;

        public static bool fog { get; set; }

        public static float ambientIntensity
        {
            get { return _ambientIntensity; }
            set
            {
                _ambientIntensity = value;
                Engine.Say($"ambient intensity {value}");
            }
        }
    }

    // Gizmos are editor drawings: only the colour is kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
