namespace TalneRex.Data
{
    public static class Utility
    {
        /// <summary>
        /// Equality that treats a destroyed engine object as null.
        /// </summary>
        public static bool AreEqual(object inA, object inB)
        {
            if (inA is UnityEngine.Object a && !a) inA = null;
            if (inB is UnityEngine.Object b && !b) inB = null;
            return inA == null ? inB == null : inA.Equals(inB);
        }
    }
}
