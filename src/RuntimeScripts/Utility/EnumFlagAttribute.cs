/*
 * An empty marker attribute that a property drawer can look for.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
}
