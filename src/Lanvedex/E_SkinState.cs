namespace Lanvedex
{
    public enum E_SkinState
    {
        HP_100,
        HP_70,
        HP_30
    }
}
