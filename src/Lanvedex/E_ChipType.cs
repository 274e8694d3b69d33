namespace Lanvedex
{
    public enum E_ChipType
    {
        Wheel = 0,
        Barrel,
        Revolver,
        Bomb,
        Cannon,
        Blades,
        Shield,
        Parrot = 7,
        ScatterBuff,
        SpyglassBuff,
        HeartBuff,
        OctopusBuff,
        ParrotBuff,
        None
    }
}
