/*
 * Mutable pair of float coordinates, X and Y.
 */
namespace Connect2048.Src
{
    public struct Point
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
