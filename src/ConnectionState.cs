/*
 * Pairs a source piece with the list of pieces that merge into it for one play.
 */
using System.Collections.Generic;

namespace Connect2048.Src
{
    public class ConnectionState
    {
        public ConnectionState(PieceModel source, List<PieceModel> destinations)
        {
            Source = source;
            Destinations = destinations;
        }

        public PieceModel Source { get; }
        public List<PieceModel> Destinations { get; }
    }
}
