using UnityEngine;

namespace TalneRex.FX
{
    // Effects that stay where they are spawned and keep acting on what is in their reach (the first: the hurting one).
    public static class AudioConstants
    {
        public static Transform[] ConstantPrefabs = new Transform[1];
    }
}
