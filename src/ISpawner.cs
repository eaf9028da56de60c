using System.Collections.Generic;

namespace Connect2048.Src
{
    /// <summary>
    /// Hands out new objects to put on the board.
    /// </summary>
    public interface ISpawner<T>
    {
        IEnumerable<T> Get(int amount);
    }
}
