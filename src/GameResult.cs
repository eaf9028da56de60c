/*
 * Outcome of a finished game: score, move count, win flag and best score, with win defaulting to
 * false and highscore to 0.
 */
namespace Connect2048.Src
{
    public struct GameResult
    {
        public GameResult(int score, int moves, bool win = false, int highscore = 0)
        {
            Win = win;
            Score = score;
            Moves = moves;
            Highscore = highscore;
        }

        public int Score { get; private set; }
        public int Moves { get; private set; }
        public bool Win { get; private set; }
        public int Highscore { get; private set; }
    }
}
