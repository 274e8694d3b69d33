namespace Lanvedex
{
    public enum E_GiftFromType
    {
        System,
        InviteFriend
    }
}
