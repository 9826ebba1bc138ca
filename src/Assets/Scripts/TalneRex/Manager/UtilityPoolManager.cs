using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Manager
{
    /// <summary>
    /// Generic pooling system. Will eventually pool most things. 
    /// </summary>
    public class UtilityPoolManager : AbstractGameManager
    {
        public static UtilityPoolManager _instance;

        public InventoryGridSquare gridSquarePrefab; // prefab required for inv grid squares

        public Transform _cachForm;
        public List<AttachPointDummy> _attachPointDummyPool = new List<AttachPointDummy>();
        public List<AttachPointDummy> _attachPointWaitBackToPool = new List<AttachPointDummy>();
        public List<InventoryGridSquare> _inventoryGridSquarePool = new List<InventoryGridSquare>(); // repeatable pooled objs

        public static bool Available => _instance != null;
        public static UtilityPoolManager Instance => _instance;

        public override System.Collections.IEnumerator Init()
        {
            _instance = this;
            yield return null;
        }
    }
}
