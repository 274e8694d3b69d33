namespace Lanvedex
{
    public enum E_SocialType
    {
        None,
        GooglePlay,
        GameCenter
    }
}
