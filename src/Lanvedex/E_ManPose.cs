namespace Lanvedex
{
    public enum E_ManPose
    {
        Pose_1,
        Pose_2,
        Pose_3
    }
}
