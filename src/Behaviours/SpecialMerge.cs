/*
 * Carries the data of a special merge to OnSpecialMerge listeners: name, amount, increment and
 * connection state. The constructor sets them, and the protected setters let only subclasses
 * change them.
 */
namespace Connect2048.Behaviours
{
    public class SpecialMerge
    {
        public SpecialMerge(string name, int amount, int increment, Src.ConnectionState state)
        {
            Name = name;
            Amount = amount;
            Increment = increment;
            State = state;
        }

        public string Name { get; protected set; }
        public int Amount { get; protected set; }
        public int Increment { get; protected set; }
        public Src.ConnectionState State { get; protected set; }
    }
}
