namespace Lanvedex
{
    public enum E_SkinRarity
    {
        Normal,
        Rare,
        Epic,
        Legendary,
        LegendaryUltraRare
    }
}
