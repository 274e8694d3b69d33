namespace Lanvedex
{
    public enum E_SceneBuildIndex
    {
        Start = 0,
        Menu = 1,
        Game = 2
    }
}
