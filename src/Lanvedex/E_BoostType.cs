namespace Lanvedex
{
    public enum E_BoostType
    {
        Catch,
        Clean,
        Shuffle,
        Hint
    }
}
