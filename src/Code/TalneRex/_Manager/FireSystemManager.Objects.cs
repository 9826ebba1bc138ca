using System.Collections.Generic;
using UnityEngine;
using TalneRex.Objects;

namespace TalneRex.Manager
{
    // The items the fire system knows: where they may be, those moving fast, and their fire state as they come in range.
    public partial class FireSystemManager
    {
        [System.Serializable]
        public class FireOctree
        {
            [Tooltip("The world area the fire system covers; an object outside it has fallen out of the world")]
            public Bounds bounds = new Bounds(Vector3.zero, new Vector3(100000f, 100000f, 100000f));
            public List<Item> _objects = new List<Item>();

            public bool IsWithinBounds(Vector3 inPosition)
            {
                return bounds.Contains(inPosition);
            }
        }

        public FireOctree FireOctreeSystem = new FireOctree();
        public List<Item> _frequentObjects = new List<Item>();

        public void RegisterObject(Item inItem)
        {
            if (!FireOctreeSystem._objects.Contains(inItem))
                FireOctreeSystem._objects.Add(inItem);
        }

        public void UnregisterObject(Item inItem)
        {
            FireOctreeSystem._objects.Remove(inItem);
            UnregisterFrequentObject(inItem);
        }

        // Fast moving items (arrows) are checked every frame.
        public void RegisterFrequentObject(Item inItem)
        {
            if (!_frequentObjects.Contains(inItem))
                _frequentObjects.Add(inItem);
        }

        public void UnregisterFrequentObject(Item inItem)
        {
            _frequentObjects.Remove(inItem);
        }

        // Back to normal: an item whose data is reset is not burning.
        public void AllAlterationsChanged(Item inItem)
        {
            FireSystemReceiver receiver = inItem.FireSystemReceiver;
            if (receiver != null && receiver.OnFire)
                receiver.PutOutFire();
        }

        // An item coming in range that starts on fire is set on fire.
        public void CheckZoneTimeAndAltezaOnObjectInRange(Item inItem)
        {
            FireSystemReceiver receiver = inItem.FireSystemReceiver;
            if (receiver != null && receiver.startOnFire)
                receiver.SetOnFire();
        }
    }
}
