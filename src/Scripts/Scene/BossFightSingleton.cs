using TalneRex.Data;
using UnityEngine;

namespace TalneRex.AI
{
    // The one fight of a boss (objects tagged "Boss"); a save names the fight by its instanceID.
    public class BossFightSingleton : MonoBehaviour
    {
        public int instanceID;
        public bool _defeated;

        // The boss this fight is with: the object tagged "Boss" that holds it.
        public Boss unit => GetComponentInParent<Boss>();

        public void Defeated()
        {
            _defeated = true;
        }

        public bool IsBossDefeat(BossSave inSave)
        {
            return inSave != null && inSave.instanceID == instanceID && _defeated;
        }
    }
}
