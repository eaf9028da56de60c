/*
 * Holds the move count and score reported when a single play ends.
 */
namespace Connect2048.Behaviours
{
    public struct PlayResult
    {
        public PlayResult(int moves, int score)
        {
            Moves = moves;
            Score = score;
        }

        public int Moves { get; private set; }
        public int Score { get; private set; }
    }
}
