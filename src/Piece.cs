/*
 * Each piece holds a value and an id, and derives its level from the value in the constructor, so
 * a piece made by Multiply gets a fresh level.
 */
namespace Connect2048.Src
{
    public class Piece
    {
        public Piece(int value, int id)
        {
            Value = value;
            Id = id;
            Level = CalculateLevel(value);
        }

        public static bool operator ==(Piece obj, Piece other)
        {
            return obj.Value == other.Value && obj.Id == other.Id;
        }

        public static bool operator !=(Piece obj, Piece other)
        {
            return !(obj == other);
        }

        public int Value { get; private set; }

        public int Id { get; }

        public int Level { get; private set; }

        public Piece Multiply(int value)
        {
            // The id is kept, but == also compares values, so the result no longer equals this
            // piece.
            return new Piece(Value * value, Id);
        }

        private int CalculateLevel(int value)
        {
            var level = 0;

            // Counts halvings until the value reaches 1 or below: 8 gives 3, 6 gives 2 by integer
            // division, and 1 gives 1 because the body runs once.
            do
            {
                level++;
                value /= 2;
            } while (value > 1);

            return level;
        }
    }
}
