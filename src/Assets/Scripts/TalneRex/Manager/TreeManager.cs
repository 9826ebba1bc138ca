/*
 * Holds inspector-set settings for each kind of tree and a table of float values keyed by
 * position, behind a singleton that Init sets.
 */
using System;
using System.Collections.Generic;
using AwesomeTechnologies.Vegetation;
using UnityEngine;

namespace TalneRex.Manager
{
    public class TreeManager : AbstractGameManager
    {
        [Serializable]
        public class Tree
        {
            public float health = 200;

            public string ItemID; // item id 

            public string stumpID;
            public string trunkID;

            public bool attachDestroyEffectToTrunk;
            public bool matchScale;
            public PoolNames.PoolManagerObj destroyEffect;

            public VegetationItemInstanceInfo _instanceInfo;

            public float _treeFallForce;
            public float _treeFallPushHeight;
        }

        public bool showTreeIDs = false;
        public float treeFallForce = 1000;
        public float treeFallPushHeight = 1;
        public Tree[] trees;

        public static TreeManager _inst;

        /// <summary>
        /// Lookups use Vector3.Equals, which compares components exactly, so a key must be the very
        /// same position value, not one merely close to it.
        /// </summary>
        public Dictionary<Vector3, float> _trees = new Dictionary<Vector3, float>();


        public static TreeManager Inst => _inst;
        
        /// <summary>
        /// Delay initialization until terrain is initialized
        /// </summary>
        public override System.Collections.IEnumerator Init()
        {
            _inst = this;
            // Only sets the instance and yields a single frame.
            yield return null;
        }
    }
}
