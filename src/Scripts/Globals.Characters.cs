/*
 * Finds the nearest living character by searching every loaded Character on each call.
 */
using UnityEngine;

public partial class Globals
{
    // The nearest living character within inRange of inPosition, or null.
    public static Character IsCharacterInRange(Vector3 inPosition, float inRange)
    {
        Character nearest = null;
        // Starting at inRange rejects anything farther. A character exactly at inRange counts, and
        // on a tie the first one found is kept.
        float nearestDistance = inRange;
        foreach (Character character in Object.FindObjectsOfType<Character>())
        {
            float distance = Vector3.Distance(character.transform.position, inPosition);
            if (!character.IsDead && distance <= nearestDistance)
            {
                nearest = character;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
