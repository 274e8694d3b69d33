namespace Lanvedex
{
    public enum E_GameEventType
    {
        Boss
    }
}
