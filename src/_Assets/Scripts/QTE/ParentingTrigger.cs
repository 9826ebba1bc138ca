/*
 * Parents any collider whose layer is in the mask to this object on entry, and detaches it again
 * on exit.
 */
using System;
using UnityEngine;

public class ParentingTrigger : MonoBehaviour {
    public LayerMask layers;

    public void OnTriggerEnter(Collider col) {
        // Shifting 1 by the layer index gives that layer's mask bit; for layer 8 the test checks
        // bit 256.
        if (((1 << col.gameObject.layer) & layers) != 0) {
            col.transform.SetParent(transform);
        }
    }

    public void OnTriggerExit(Collider col) {
        // Only detaches objects that are still inside this object's root hierarchy.
        if (col.transform.root == transform.root) {
            col.transform.SetParent(null);
        }
    }
}
