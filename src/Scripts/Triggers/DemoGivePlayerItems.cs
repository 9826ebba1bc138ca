using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.XR;
using TalneRex.Data;

/// <summary>
/// Demo script for root motion. Add given items to player.
/// </summary>
public class DemoGivePlayerItems : MonoBehaviour
{
    [System.Serializable]
    public class DemoItem
    {
        public string id;
        public StaticDataType type;
        public bool equip = false;
        public EquipLocationType equipLocation;
    }
    
    public float maxStamina = 400;
    public Transform userControlRotation;
    public bool startInSail = false;
    public DemoItem[] items;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }
}
