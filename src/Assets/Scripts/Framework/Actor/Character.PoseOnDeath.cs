public partial class Character
{
    /// <summary>
    /// An inspector-assigned serializer; the field stays null when none is set.
    /// </summary>
    [UnityEngine.Tooltip("Keeps the pose the character died in")]
    public PoseOnDeathSerializer poseOnDeathSerializer;
}
