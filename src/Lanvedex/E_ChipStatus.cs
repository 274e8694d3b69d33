namespace Lanvedex
{
    public enum E_ChipStatus
    {
        Normal,
        Select,
        Move,
        Swap,
        Hint,
        Delete
    }
}
