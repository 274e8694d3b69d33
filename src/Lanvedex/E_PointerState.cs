namespace Lanvedex
{
    public enum E_PointerState
    {
        Hide,
        Show,
        Click
    }
}
