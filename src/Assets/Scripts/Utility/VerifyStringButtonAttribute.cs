/*
 * Carries a button's label and width and the names of a verified field and a target field, all
 * fixed at construction; deriving from PropertyAttribute lets an editor property drawer read them.
 */
using UnityEngine;

namespace TalneRex.Utility
{
    public class VerifyStringButtonAttribute : PropertyAttribute
    {
        public readonly string buttonLabel;
        public readonly string verifiedField;
        public readonly string targetField;
        public readonly float buttonWidth;

        public VerifyStringButtonAttribute(string inButtonLabel, string inVerifiedField, string inTargetField, float inButtonWidth)
        {
            buttonLabel = inButtonLabel;
            verifiedField = inVerifiedField;
            targetField = inTargetField;
            buttonWidth = inButtonWidth;
        }
    }
}
