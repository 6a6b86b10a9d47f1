// Stand-in for Unity's rendering and audio types. Nothing is drawn or played: they hold the
// values the game's code sets and reads. See README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    /// <summary>A texture keeps its file's bytes; a PNG's size is read from its header.</summary>
    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D(byte[] fileData)
        {
            LoadImage(fileData);
        }

        public bool LoadImage(byte[] fileData)
        {
            data = fileData;
            if (fileData != null && fileData.Length >= 24 && fileData[1] == 'P' && fileData[2] == 'N' && fileData[3] == 'G')
            {
                width = fileData[16] << 24 | fileData[17] << 16 | fileData[18] << 8 | fileData[19];
                height = fileData[20] << 24 | fileData[21] << 16 | fileData[22] << 8 | fileData[23];
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG() { return data; }

        public void Apply() { }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD = int.MaxValue;

        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            return floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetColor(string propertyName, Color value) { color = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        Material mat = new Material();

        public Material material { get { return mat; } set { mat = value; } }
        public Material sharedMaterial { get { return mat; } set { mat = value; } }
        public Material[] materials { get { return new[] { mat }; } set { mat = value.Length > 0 ? value[0] : null; } }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds;
        public Vector3[] vertices = new Vector3[0];

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
                return;
            bounds = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
                bounds.Encapsulate(v);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;

        public static Camera main
        {
            get { return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefaultTagged("MainCamera"); }
        }
    }

    static class CameraSearch
    {
        public static Object FirstOrDefaultTagged(this Object[] cameras, string tag)
        {
            foreach (Object c in cameras)
                if (((Component)c).tag == tag)
                    return c;
            return null;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Pause() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
