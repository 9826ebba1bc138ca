/*
 * Quietly despawns every TargetedProjectile found in the scene when Despawn is called.
 */
using UnityEngine;

namespace TalneRex.FX
{
    public class DespawnAllTargetedProjectile : MonoBehaviour
    {
        public void Despawn()
        {
            var projectiles = FindObjectsByType<TargetedProjectile>(FindObjectsSortMode.None);
            for (int i = projectiles.Length - 1; i >= 0; --i)
            {
                // Skips entries already destroyed, which Unity's overloaded bool check reports as
                // false.
                if (projectiles[i])
                {
                    projectiles[i].QuietDespawn();
                }
            }
        }
    }
}
