namespace UnityEngine
{
    // Checks that only log a warning (with who to ask) when they fail, and never stop the game.
    public static class AssertHelper
    {
        public static bool AssertOnlyLog(bool inCondition, string inMessage = null, string inOwner = null)
        {
            if (!inCondition)
                Debug.LogWarning("Assert failed: " + (inMessage ?? "condition is false") + (inOwner != null ? " (" + inOwner + ")" : ""));
            return inCondition;
        }

        public static bool AssertOnlyLog(object inObject)
        {
            return AssertOnlyLog(inObject != null && !(inObject is Object o && o == null), "object is missing");
        }
    }
}
