namespace Lanvedex
{
    public enum E_TutorialStatus
    {
        None = 0,
        Skipped,
        Completed,
        In_Game_Help_Free
    }
}
