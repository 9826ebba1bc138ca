using UnityEngine;

// The loaded block of the world: the root of its global static references, found by name.
public partial class BlockMain : MonoBehaviour
{
    public static BlockMain Inst;

    public Transform globalStaticRef;

    public void Awake()
    {
        Inst = this;
    }
}
