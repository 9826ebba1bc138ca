/*
 * Exists only in the editor. Outside it, the object destroys itself as soon as it starts.
 */
using TalneRex;
using TalneRex.Manager;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


public class TeleportLocation : MonoBehaviour
{
    public void Start()
    {
        if (!Application.isEditor)
        {
            Destroy(gameObject);
        }
    }

    public void OnDestroy()
    {
        if (Application.isEditor)
            return;
    }

}
