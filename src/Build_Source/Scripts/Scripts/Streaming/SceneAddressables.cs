using System.Collections;
using System.Collections.Generic;
using TalneRex.AI;
using System;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalneRex.Streaming
{
    public partial class SceneAddressables : MonoBehaviour
    {
        [Serializable]
        public class SceneAddressable
        {
            public GameObject sceneObject;
            public GameObject prefab;
            public StaticDataType type;
            public string staticID;
            public Vector3 position;
            public Quaternion rotation;
            public bool isKinematic;

            public bool IsSameValue(SceneAddressable inTarget)
            {
                return inTarget.sceneObject == sceneObject && inTarget.prefab == prefab;
            }
        }

        public enum ModifycationType
        {
            None,
            ChestStart = 100,
            ChestOpenDataClass = 101,
            ChestOpenDataField = 102,
            ChestQuestID = 103,
            ChestSpawner = 104,
            ChestSpawnLocation = 105,
            ChestTotemCount = 106,
            ChestEnd = 107
        }

        public SceneAddressable[] addressables;

        public IEnumerator Start()
        {
            if (addressables != null)
            {
                SectorData sectorData = WorldData.Get().UseSector();
                bool shouldAddData = false;
                for (int i = 0; i < addressables.Length; ++i)
                {
                    if (HasSameValue(addressables[i]))
                    {
                        continue;
                    }
                    SceneAddressable addressable = addressables[i];
#if UNITY_EDITOR
                    bool valid = false;
                    
                    if (addressable.sceneObject == null && addressable.staticID == "")
                    {
                        Debug.LogError("Scene Object should be set or Static Id should be set!", gameObject);
                    }
                    if (addressable.prefab == null)
                    {
                        Debug.LogError("Prefab should be set!", gameObject);
                    }
                    if (addressable.sceneObject != null && addressable.prefab != null)
                    {
                        Addressable prefabAddressable = addressable.prefab.GetComponent<Addressable>();
                        if (prefabAddressable != null)
                        {
                            valid = true;
                            addressable.position = addressable.sceneObject.transform.position;
                            addressable.rotation = addressable.sceneObject.transform.rotation;
                            prefabAddressable.SetupIDForEditor();
                            addressable.type = prefabAddressable.type;
                            addressable.staticID = prefabAddressable.staticID;
                            var cachedTransform = addressable.sceneObject.transform;
                            cachedTransform.localScale *= 2;
                            
#if !VEGETATION_STUDIO || !VEGETATION_STUDIO_PRO
                            cachedTransform.localScale = new Vector3((float)Math.Round(cachedTransform.localScale.x, 2, MidpointRounding.AwayFromZero),
                                (float)Math.Round(cachedTransform.localScale.y, 2, MidpointRounding.AwayFromZero),
                                (float)Math.Round(cachedTransform.localScale.z, 2, MidpointRounding.AwayFromZero));
                            
                            if (cachedTransform.localScale == Vector3.one)
#else
                            if (ValueConstants.Approximately(cachedTransform.localScale, Vector3.one))
#endif
                                cachedTransform.localScale = Vector3.one;

                            var children = addressable.sceneObject.GetComponentsInChildren<Transform>();
                            for (int j = 0; j < children.Length; ++j)
                            {
                                if (children[j] == cachedTransform)
                                    continue;

                                children[j].localScale *= 2;

#if !VEGETATION_STUDIO || !VEGETATION_STUDIO_PRO
                                children[j].localScale = new Vector3((float)Math.Round(children[j].localScale.x, 2, MidpointRounding.AwayFromZero),
                                    (float)Math.Round(children[j].localScale.y, 2, MidpointRounding.AwayFromZero),
                                    (float)Math.Round(children[j].localScale.z, 2, MidpointRounding.AwayFromZero));
                                
                                if (children[j].localScale == Vector3.one)
#else
                                if (ValueConstants.Approximately(children[j].localScale, Vector3.one))
#endif
                                    children[j].localScale = Vector3.one;
                            }
                            
                            if (addressable.sceneObject.GetComponent<Addressable>() == null)
                            {   
                                Addressable sceneAddressable = addressable.sceneObject.AddComponent<Addressable>();
                                sceneAddressable.type = prefabAddressable.type;
                                sceneAddressable.SetupIDForEditor();
                            }
                        }
                    }

                    if (!valid)
                        continue;
#endif
                    if (addressable.sceneObject != null)
                    {
                        DestroyImmediate(addressable.sceneObject);
                        addressable.sceneObject = null;
                    }

                    AssetReference reference = new AssetReference(AssetLinks.GetGUID(addressable.prefab));
                    AsyncOperationHandle<GameObject> spawnAsync = reference.InstantiateAsync(addressable.position, addressable.rotation);
                    yield return new WaitForAsyncAction(spawnAsync);

                    if (addressable.type != StaticDataType.None)
                    {
                        Addressables.SpawnEntityGameobject(spawnAsync.Result, false,
                            new AddressableConfig()
                            {
                                isKinematic = addressable.isKinematic,
                                position = addressable.position,
                                rotation = addressable.rotation,
                                type = StaticDataManager.Instance.LoadImmediately(addressable.type),
                                id = addressable.staticID
                            });
                    }

                    addressable.sceneObject = spawnAsync.Result;
                    shouldAddData = true;
                    
                }

                if (shouldAddData)
                {
                    WorldData.Get().SetDirty();
                }

                WorldData.Get().ReleaseSector();
            }
            else
            {
                foreach(Addressable addressable in GetComponentsInChildren<Addressable>())
                {
                    IEntity initTransform = EntityManager.TransformDataOnly(addressable.gameObject);
                    AssetReference reference = new AssetReference(AssetLinks.GetGUID(addressable.gameObject));
                    AsyncOperationHandle<GameObject> spawnAsync = reference.InstantiateAsync(initTransform.Position, initTransform.Rotation);
                    yield return new WaitForAsyncAction(spawnAsync);
                    if (addressable.type != StaticDataType.None)
                    {
                        IEntity entity = Addressables.SpawnEntityGameobject(spawnAsync.Result, true);
                        StaticDataManager.Instance.LoadAsync(addressable.type, AsyncLoadType.Primary, (data)=>
                        {
                            entity.LoadBindSetup(data, WorldData.Get());
                        });
                    }
                    DestroyImmediate(addressable.gameObject);
                }
            }
            
        }

        public bool HasSameValue(SceneAddressable inTarget)
        {
            int count = 0;
            for (int i = 0; i < addressables.Length; ++i)
            {
                if (inTarget.IsSameValue(addressables[i]))
                {
                    ++count;
                }
            }

            return count > 1;
        }
    }
}
