namespace Connect2048.Src
{
    /// <summary>
    /// What is kept between games.
    /// </summary>
    public interface IStorage
    {
        int Highscore { get; set; }
    }
}
