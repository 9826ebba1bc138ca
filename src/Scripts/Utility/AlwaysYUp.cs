/*
 * Resets the world rotation to identity after each frame's updates.
 */
using UnityEngine;

public class AlwaysYUp : MonoBehaviour
{
    public void LateUpdate()
    {
        transform.rotation = Quaternion.identity;
    }
}
