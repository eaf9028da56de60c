using System.Collections;

namespace Connect2048.Src
{
    /// <summary>
    /// Animates one play; run as a coroutine.
    /// </summary>
    public interface IAnimator
    {
        IEnumerator Execute();
    }
}
