namespace Lanvedex
{
    public enum E_MatchStatus
    {
        Started,
        Ended,
        Disconnection,
        Cheater
    }
}
