namespace Lanvedex
{
    /// <summary>
    /// Cell position on the board (column x, row y).
    /// </summary>
    public struct Pos2
    {
        public int x;
        public int y;

        public static Pos2 nonePos { get { return new Pos2(-1, -1); } }
        public static Pos2 zeroPos { get { return new Pos2(0, 0); } }

        public Pos2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(Pos2 a, Pos2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Pos2 a, Pos2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Pos2 && this == (Pos2)obj;
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
