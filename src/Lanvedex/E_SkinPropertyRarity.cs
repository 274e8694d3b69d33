namespace Lanvedex
{
    public enum E_SkinPropertyRarity
    {
        Rarity_0,
        Rarity_1,
        Rarity_2,
        Rarity_3,
        Rarity_4,
        Rarity_5
    }
}
