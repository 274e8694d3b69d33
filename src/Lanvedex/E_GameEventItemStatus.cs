namespace Lanvedex
{
    public enum E_GameEventItemStatus
    {
        Play,
        Won,
        Lost
    }
}
