namespace Lanvedex
{
    public enum E_CurrencyType
    {
        Silver,
        Gold,
        Donate
    }
}
