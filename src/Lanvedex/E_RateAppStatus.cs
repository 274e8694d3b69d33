namespace Lanvedex
{
    public enum E_RateAppStatus
    {
        NotRated = 0,
        Rated,
        Skipped
    }
}
