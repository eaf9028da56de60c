namespace Connect2048.Src
{
    /// <summary>
    /// Works out what one play connects.
    /// </summary>
    public interface IGameplayExecuter
    {
        ConnectionState Execute();
    }
}
