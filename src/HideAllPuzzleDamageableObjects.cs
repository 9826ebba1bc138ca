/*
 * HideAll finds every active PuzzleDamageableObject, deactivates its GameObject, then calls its
 * OnTriggerHit with Player.Instance. Objects that are already inactive are not found.
 */
using System.Runtime.CompilerServices;
using TalneRex;
using TalneRex.Collectable;
using UnityEngine;

public class HideAllPuzzleDamageableObjects : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HideAll()
    {
        foreach (var o in FindObjectsOfType<PuzzleDamageableObject>())
        {
            o.gameObject.SetActive(false);
            o.OnTriggerHit(Player.Instance);
        }
    }
}
