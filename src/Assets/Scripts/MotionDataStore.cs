namespace TalneRex
{
    // A motion's data as baked: whether the player's input stick keeps lerping while the motion plays.
    public class MotionDataDescriptorBaked
    {
        public string name;
        public bool lerpPlayerInputStickAllowed;
        public bool lerpPlayerInputStickGroundedOnlyAllowed;

        public MotionDataDescriptorBaked(string inName)
        {
            name = inName;
        }
    }

    // The runtime copy of a baked motion for a motion that plays on the spot.
    public class MotionDataDescriptorStationaryRawRuntime
    {
        public MotionDataDescriptorBaked baked;
        public bool lerpPlayerInputStickAllowed;
        public bool lerpPlayerInputStickGroundedOnlyAllowed;

        public MotionDataDescriptorStationaryRawRuntime(MotionDataDescriptorBaked inBaked)
        {
            baked = inBaked;
            lerpPlayerInputStickAllowed = inBaked.lerpPlayerInputStickAllowed;
            lerpPlayerInputStickGroundedOnlyAllowed = inBaked.lerpPlayerInputStickGroundedOnlyAllowed;
        }
    }

    // The player's baked motions that InGameMode checks: ground roll, ground dash, first melee and first ranged attack.
    public static class MotionDataStore
    {
        public static readonly MotionDataDescriptorBaked rollg0 = new MotionDataDescriptorBaked("rollg0");
        public static readonly MotionDataDescriptorBaked dashg0 = new MotionDataDescriptorBaked("dashg0");
        public static readonly MotionDataDescriptorBaked mal1 = new MotionDataDescriptorBaked("mal1");
        public static readonly MotionDataDescriptorBaked ral1 = new MotionDataDescriptorBaked("ral1");
    }
}
