// Stand-in for Unity's legacy animation and particles, and the editor's gizmos. Nothing is drawn:
// they hold the state the game's code sets. See README.md.
namespace UnityEngine
{
    /// <summary>The clips are blank placeholders (the art is missing): any named clip plays, and the last one
    /// played holds its last pose.</summary>
    public class Animation : Behaviour
    {
        string playing;

        /// <summary>Plays the clip, stopping the one playing.</summary>
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) { return playing == name; }
    }

    public class ParticleEmitter : Component
    {
        /// <summary>Whether new particles are emitted.</summary>
        public bool emit = true;
    }

    public class ParticleRenderer : Renderer
    {
    }

    /// <summary>Drawn only in the editor's scene view, so nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
