// The limbs an IK group can drive are hands and feet only.
public partial class FadeFBBIKBehavior
{
    public partial class IKGroup
    {
        /// <summary>
        /// Always false, so the tracking particle spawns with the bone's rotation and a false last
        /// argument.
        /// </summary>
        public bool IsSpineOrNeckTarget()
        {
            return false;
        }
    }
}
