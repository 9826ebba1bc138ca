/*
 * HideAll finds every active TriggerPullableTetheredObject, deactivates it and calls its
 * OnTriggerHit with Player.Instance. After the loop it makes a single StopVisualEffects call for
 * EffectTarget.BothArrow.
 */
using System.Runtime.CompilerServices;
using TalneRex;
using TalneRex.Collectable;
using UnityEngine;

public class HideAllTriggerPullableTetheredObjects : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HideAll()
    {
        foreach (var o in FindObjectsOfType<TriggerPullableTetheredObject>())
        {
            o.gameObject.SetActive(false);
            o.OnTriggerHit(Player.Instance);
        }

        HP.effects.StopVisualEffects(EffectTarget.BothArrow);
    }
}
