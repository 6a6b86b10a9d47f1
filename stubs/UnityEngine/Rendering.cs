// Stand-in for Unity's rendering and audio types. Nothing is drawn or played: they hold the
// values the game's code sets and reads. See README.md.
namespace UnityEngine
{
    /// <summary>Blank placeholder art.</summary>
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD = int.MaxValue;
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public void SetFloat(string propertyName, float value) { }
    }

    public class Renderer : Component
    {
        Material mat = new Material();

        public bool enabled = true;

        public Material material { get { return mat; } }

        /// <summary>The world box around the object's unit cube, as its transform places it.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.position, Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f)));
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
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;

        /// <summary>A plain view test: the box's centre or a corner lies ahead within farClipPlane and inside Unity's
        /// default field of view of 60 degrees (vertical, widened across by the screen's aspect).</summary>
        internal bool Sees(Bounds b)
        {
            float tan = (float)System.Math.Tan(60 * System.Math.PI / 360), aspect = (float)Screen.width / Screen.height;
            Quaternion toLocal = Quaternion.Inverse(transform.rotation);
            for (int i = 0; i < 9; i++)
            {
                Vector3 p = i == 8 ? b.center : new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                Vector3 v = toLocal * (p - transform.position);
                if (v.z > 0f && v.z < farClipPlane && System.Math.Abs(v.y) <= v.z * tan && System.Math.Abs(v.x) <= v.z * tan * aspect)
                    return true;
            }
            return false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
