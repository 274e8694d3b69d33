namespace Lanvedex
{
    public enum E_PlayerStatus
    {
        Live,
        Won,
        Lost,
        Draw,
        Neutralized
    }
}
