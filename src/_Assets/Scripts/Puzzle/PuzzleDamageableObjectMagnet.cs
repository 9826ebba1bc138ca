using UnityEngine;

public class PuzzleDamageableObjectMagnet : MonoBehaviour {
    public float range;
    public float minDotProduct;
    public float extraPullForce;
    public float forceExplodeDistance;
    public EffectController forceExplodeController;
    public Item attachedItem;

    public void OnEnable() {
        PuzzleController.instance.magnetTrigger.RegisterMagnet(this);
    }

    public void OnDisable() {
        PuzzleController.instance.magnetTrigger.DeregisterMagnet(this);
    }
}
