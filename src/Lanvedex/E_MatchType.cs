namespace Lanvedex
{
    public enum E_MatchType
    {
        PVP,
        Training,
        Tutorial,
        Match3Event
    }
}
