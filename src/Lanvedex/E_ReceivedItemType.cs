namespace Lanvedex
{
    public enum E_ReceivedItemType
    {
        Silver,
        Gold,
        Wood,
        Cotton,
        Iron,
        Chest,
        Draft,
        CatchBoost,
        CleanBoost,
        ShuffleBoost,
        HintBoost,
        Skin
    }
}
