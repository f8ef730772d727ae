// Stand-in for the game engine's meshes, materials, textures, renderers, lights, lines, sounds,
// camera and gizmos: they keep what they are given; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0];
            normals = new Vector3[0]; tangents = new Vector4[0];
        }

        public void SetVertices(List<Vector3> list) => vertices = list.ToArray();
        /// <summary>
        /// The submesh argument is ignored and one triangle list is kept, whereas Unity stores a
        /// triangle list per submesh.
        /// </summary>
        public void SetTriangles(int[] list, int submesh) => triangles = (int[])list.Clone();

        /// <summary>Each vertex's normal is the normalized sum of the normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var sum = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                for (int k = 0; k < 3; k++) sum[triangles[i + k]] += n;
            }
            normals = sum.Select(n => n.normalized).ToArray();
        }

        internal Mesh Copy() => new Mesh
        {
            name = name, vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(),
            uv = (Vector2[])uv.Clone(), normals = (Vector3[])normals.Clone(), tangents = (Vector4[])tangents.Clone()
        };
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        internal Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGBA32, ARGB32 }
    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Texture
    {
        public readonly int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        Color[] pixels;

        /// <summary>
        /// The format and mipChain arguments are ignored here: pixels are always kept as Color
        /// values and no mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height)
                throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// Does nothing in this stub; in Unity, Apply uploads the pixels set so far to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material materialField;
        public Material material { get => materialField ??= new Material(); set => materialField = value; }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Holds exactly two points, so SetPosition and GetPosition fail for any other index, while
        /// Unity's LineRenderer keeps as many as positionCount sets.
        /// </summary>
        readonly Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;
        public Color startColor = Color.white, endColor = Color.white;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing aloud; a clip counts as playing until its length has run out.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public int priority = 128;
        public AudioClip clip;
        float endsAt = -1;
        public void Play() => endsAt = clip == null ? -1 : Time.time + clip.length;
        public bool isPlaying => Time.time < endsAt;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1080, pixelHeight = 1920;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
    }

    /// <summary>Each draw call is logged with its colour.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        static void Draw(string what, Vector3 center, object size) => Debug.Log("Gizmos." + what + " " + center + " " + size + " " + color);
        public static void DrawCube(Vector3 center, Vector3 size) => Draw("DrawCube", center, size);
        public static void DrawSphere(Vector3 center, float radius) => Draw("DrawSphere", center, radius);
        public static void DrawWireCube(Vector3 center, Vector3 size) => Draw("DrawWireCube", center, size);
        public static void DrawWireSphere(Vector3 center, float radius) => Draw("DrawWireSphere", center, radius);
    }
}
