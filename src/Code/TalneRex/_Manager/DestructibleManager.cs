/*
 * Builds a name-to-AssetReference lookup from the inspector-filled animationClips list and exposes
 * the manager through static accessors. Awake runs AddAssets, which copies every list entry into
 * _runtimeDictionary. Init only records the static instance, so Available and Inst report nothing
 * until Init has run, even though the lookup is already filled in Awake.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;

namespace TalneRex.Manager
{
    public class DestructibleManager : AbstractGameManager
    {
        public static DestructibleManager _inst;

        [InspectorButton("Add Assets", "AddAssets", 200f, true)] 
        public bool emptyAsset = false;

        public List<AnimationNameToAssetReference> animationClips = new List<AnimationNameToAssetReference>();

        public Dictionary<string, AssetReference> _runtimeDictionary = null;

        public static bool Available => _inst != null;

        public static DestructibleManager Inst => _inst;

        public override IEnumerator Init()
        {
            _inst = this;
            yield return null;
        }

        #region Setup Addressable
        public void AddAssets()
        {
            foreach (var item in animationClips)
            {
                AddToRuntimeDictionary(item);
            }
        }

        public void AddToRuntimeDictionary(AnimationNameToAssetReference inANTAR)
        {
            // The dictionary is created on first use, so repeated AddAssets calls keep adding to
            // the same dictionary instead of replacing it.
            if (_runtimeDictionary == null)
                _runtimeDictionary = new Dictionary<string, AssetReference>();

            // When two entries share a name, the first one added is kept and later ones are
            // dropped silently. A null name throws from ContainsKey.
            if (!_runtimeDictionary.ContainsKey(inANTAR.name))
                _runtimeDictionary.Add(inANTAR.name, inANTAR.animationClip);
        }

        [System.Serializable]
        public class AnimationNameToAssetReference
        {
            public string name; public AssetReference animationClip;
        }

        public void Awake()
        {
            AddAssets();
        }
        #endregion

        public AssetReference FindAnimationForPosition(Vector3 inPosition)
        {
            return null;
        }

    }
}
