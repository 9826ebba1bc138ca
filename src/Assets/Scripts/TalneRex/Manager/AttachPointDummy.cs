using UnityEngine;

namespace TalneRex.Manager
{
    // A stand-in transform that an attach point follows while it has no real target; pooled by UtilityPoolManager.
    public class AttachPointDummy : MonoBehaviour
    {
    }
}
