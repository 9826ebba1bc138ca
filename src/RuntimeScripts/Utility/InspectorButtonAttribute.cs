/*
 * Stores, read-only, a button label, a method's name, a width (0 by default) and whether to hide
 * the field, as a property attribute for the inspector.
 */
using UnityEngine;

public class InspectorButtonAttribute : PropertyAttribute
{
    public readonly string buttonLabel;
    public readonly string methodName;
    public readonly float buttonWidth;
    public readonly bool hideField;

    public InspectorButtonAttribute(string inButtonLabel, string inMethodName, float inButtonWidth = 0f, bool inHideField = false)
    {
        buttonLabel = inButtonLabel;
        methodName = inMethodName;
        buttonWidth = inButtonWidth;
        hideField = inHideField;
    }
}
