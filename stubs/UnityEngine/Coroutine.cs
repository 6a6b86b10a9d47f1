// Stand-in for Unity's coroutines and yield instructions. See README.md.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes the routine at the end of the frame, once the GUI is drawn.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running routine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal bool invoked;
        internal int startFrame;
        object waitingFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop() { done = true; }

        internal bool AtEndOfFrame { get { return waitingFor is WaitForEndOfFrame; } }

        internal bool Ready()
        {
            if (waitingFor is WaitForSeconds)
                return Time.time >= resumeAt;
            if (waitingFor is Coroutine)
                return ((Coroutine)waitingFor).done;
            if (waitingFor is WWW)
                return ((WWW)waitingFor).isDone;
            // Any other yielded value counts as ready at once in this stub, unlike Unity, where
            // yielding an AsyncOperation waits until the operation is done and WaitForFixedUpdate
            // waits for the next physics step.
            return true;
        }

        internal void Step()
        {
            startFrame = Host.FrameCount;
            if (done)
                return;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch
            {
                done = true;
                throw;
            }
            if (!more)
            {
                done = true;
                return;
            }
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds)
                resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
        }
    }
}
