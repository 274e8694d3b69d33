namespace Lanvedex
{
    public enum E_DailyQuestType
    {
        DEAL_DAMAGE,
        WIN_MATCHES,
        PLAY_MATCHES,
        COLLECT_DEFENSE,
        COLLECT_FOUR_IN_ROW,
        COLLECT_FIVE_IN_ROW,
        COLLECT_CHIP_WHEEL,
        COLLECT_CHIP_BARREL,
        COLLECT_CHIP_REVOLVER,
        COLLECT_CHIP_BOMB,
        COLLECT_CHIP_CANNON,
        COLLECT_CHIP_BLADES,
        COLLECT_CHIP_SHIELD,
        MAKE_5X_COMBO,
        MAKE_6X_COMBO,
        USE_ANY_CHIP_BUFF
    }
}
