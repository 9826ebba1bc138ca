using System;
using UnityEngine;

public class ParentingTrigger : MonoBehaviour {
    public LayerMask layers;

    public void OnTriggerEnter(Collider col) {
        if (Func.ObjectIsInLayerMask(col.gameObject, layers)) {
            col.transform.SetParent(transform);
        }
    }

    public void OnTriggerExit(Collider col) {
        if (col.transform.root == transform.root) {
            col.transform.SetParent(null);
        }
    }
}
