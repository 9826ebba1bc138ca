/*
 * Registers the component with the puzzle system manager while enabled and unregisters it when
 * disabled, skipping either call when the manager is unavailable; the public fields are not read
 * here.
 */
using UnityEngine;
using TalneRex.Manager;

public class PuzzleDamageableObjectMagnet : MonoBehaviour {
    public float range;
    public float minDotProduct;
    public float extraPullForce;
    public float forceExplodeDistance;
    public EffectController forceExplodeController;
    public Item attachedItem;

    public void OnEnable() {
        if (PuzzleSystemManager.Available)
            PuzzleSystemManager.Inst.RegisterMagnet(this);
    }

    public void OnDisable() {
        if (PuzzleSystemManager.Available)
            PuzzleSystemManager.Inst.UnregisterMagnet(this);
    }
}
