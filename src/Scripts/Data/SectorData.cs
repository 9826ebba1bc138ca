/*
 * Keeps the saved state of one world sector: vegetation removed from it, objects placed by the
 * scene (keyed by position), spawn-placement controllers and the sector's objects that are
 * currently outside the active range. WorldData owns one instance per open-world sector index and
 * one per cave name. RangeCheck moves objects between this sector's _outOfRanges and
 * WorldData._inRanges. Save turns the live lists into a SectorSave, and Load rebuilds the world
 * from one. SaveObjectAndSpawner is shared with WorldData.Save: it writes ordinary objects from
 * the front of one array and spawners from the back of another.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Manager;
namespace TalneRex.Data
{
    public class SectorData
    {
        /// <summary>
        /// int.MinValue, used as a sentinel index for cave sectors. EnterCave gives new cave
        /// sectors this index, and WorldData.Load sends saves with this index to the name-keyed
        /// cave dictionary instead of the index-keyed one.
        /// </summary>
        public const int InvalidSectorIndex = -2147483648;

        public int _sectorIndex;
        public string _sectorName;

        /// <summary>
        /// The key is the exact local position, so one position holds at most one entry.
        /// WorldData.Load destroys any saved object whose dynamic position equals one of these
        /// keys, which stops it from being duplicated.
        /// </summary>
        public Dictionary<Vector3, WorldData.SceneSpawnedObject> _sceneSpawnedObjects = new Dictionary<Vector3, WorldData.SceneSpawnedObject>();
        public List<SpawnPlacementController> _spawnedControllers = new List<SpawnPlacementController>();
        /// <summary>
        /// The spawn event ID that the current controllers belong to. When SpawnSPController
        /// receives a different ID, it destroys every controller before loading new ones.
        /// </summary>
        public uint _currentSpawnEventID;
        /// <summary>
        /// The frame stamp handed to SpawnPlacementController.Load. It is reset to
        /// NoneSPControllerFrame whenever the controllers are discarded.
        /// </summary>
        public int _spControllerSpawnFrame;

        public List<VegetationSave> _removedVegetation = new List<VegetationSave>();

        /// <summary>
        /// Objects owned by this sector that are not in WorldData._inRanges. RangeCheck walks this
        /// list to decide which of them come back into range.
        /// </summary>
        public List<ObjectData> _outOfRanges = new List<ObjectData>();

        /// <summary>
        /// Scratch lists. Clear empties them, and no method shown here reads them.
        /// </summary>
        public List<Vector3> _tempVec3 = new List<Vector3>();
        public List<ObjectData> _tempFromInRange = new List<ObjectData>();

        public int SectorIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sectorIndex;
            }
        }
        public string SectorName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sectorName;
            }
        }
        public bool IsScave
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True only for cave sectors, which carry the int.MinValue sentinel instead of a
                // real sector index.
                return _sectorIndex == InvalidSectorIndex;
            }
        }
        public List<ObjectData> OutOfRanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _outOfRanges;
            }
        }

        /// <summary>
        /// Returns true only if removed vegetation was actually discarded, so a sector with no
        /// vegetation changes reports false. Passing false keeps the scene-spawned objects and the
        /// controller state but still empties the out-of-range and scratch lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Clear(bool inIncludeSceneSpawnedObjectsAndSPControllers=true)
        {
            bool res = false;
            if (0<_removedVegetation.Count)
            {
                res = true;
                _removedVegetation.Clear();
            }
            if (inIncludeSceneSpawnedObjectsAndSPControllers)
            {
                _sceneSpawnedObjects.Clear();
                _currentSpawnEventID = 0;
                _spControllerSpawnFrame = SpawnPlacementController.NoneSPControllerFrame;
                _spawnedControllers.Clear();
            }
            _outOfRanges.Clear();
            _tempVec3.Clear();
            _tempFromInRange.Clear();
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddVegetation(Vector3 inPosition,string inID)
        {
            // Appends without a duplicate check, so removing the same position twice stores two
            // records.
            VegetationSave res = new VegetationSave();
            res.x = inPosition.x;
            res.y = inPosition.y;
            res.z = inPosition.z;
            res.id = inID;
            _removedVegetation.Add(res);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<VegetationSave> GetVegetation()
        {
            return _removedVegetation;
        }

        /// <summary>
        /// Returns false and leaves the existing entry untouched when something is already recorded
        /// at exactly this position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSceneSpawnedObject(StaticDataType inType,string inStaticID,Vector3 inPosition,Quaternion inRotation,bool inIsKinematic)
        {
            if (_sceneSpawnedObjects.ContainsKey(inPosition))
            {
                return false;
            }
            WorldData.SceneSpawnedObject add = new WorldData.SceneSpawnedObject();
            add.type = inType;
            add.staticID = inStaticID;
            add.position = inPosition;
            add.rotation = inRotation;
            add.isKinematic = inIsKinematic;
            _sceneSpawnedObjects.Add(inPosition, add);
            return true;
        }

        /// <summary>
        /// Recreates every recorded scene object: it sets the stored local transform and kinematic
        /// state, tags the object with this sector's index and name, then registers it as in range
        /// in the given WorldData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnSceneSpawnedObject(WorldData inWorldData)
        {
            Sector ordinal;
            foreach (var pair in _sceneSpawnedObjects)
            {
                ordinal = Sector.MakeOrdinalInstance(pair.Value.type, pair.Value.staticID);
                ordinal.transform.localPosition = pair.Value.position;
                ordinal.transform.localRotation = pair.Value.rotation;
                ordinal.SetKinematic(pair.Value.isKinematic);
                ordinal.HandleSectorIndexChanged(_sectorIndex, _sectorName);
                inWorldData.AddToInRanges(ordinal);
            }
        }

        /// <summary>
        /// Loads the controller with the sector's current frame stamp, but keeps it in the list
        /// only while the global controller frame is still behind that stamp. For example, with a
        /// stamp of 120 a global frame of 119 keeps it, while 120 does not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSpawnPlacementController(SpawnPlacementController inSPController,uint inSpawnEventID)
        {
            SpawnPlacementController.Load(inSPController, inSpawnEventID, _spControllerSpawnFrame);
            if(SpawnPlacementController.CurrentSPControllerFrame< _spControllerSpawnFrame)
            {
                _spawnedControllers.Add(inSPController);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSpawnPlacementController(SpawnPlacementController inSPController)
        {
            _spawnedControllers.Remove(inSPController);
            GameObject.Destroy(inSPController.gameObject);
        }

        /// <summary>
        /// A new spawn event ID discards every existing controller first. The same ID only
        /// re-stamps the frame and reloads, so the controllers list is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnSPController(uint inSpawnEventID)
        {
            if (_currentSpawnEventID != inSpawnEventID)
            {
                _currentSpawnEventID = inSpawnEventID;
                _spControllerSpawnFrame = SpawnPlacementController.NoneSPControllerFrame;
                // The controllers are destroyed from a copy, and then the list itself is cleared.
                SpawnPlacementController[] allSpawnedControllers = _spawnedControllers.ToArray();
                for (int i = 0; i < allSpawnedControllers.Length; ++i)
                {
                    GameObject.Destroy(allSpawnedControllers[i].gameObject);
                }
                _spawnedControllers.Clear();
            }
            // The stamp is taken from Time.frameCount before the global controller frame is
            // advanced, and the loads below receive that stamp.
            _spControllerSpawnFrame = Time.frameCount;
            SpawnPlacementController.InscreaseCurrentSPControllerFrame();
            {
                // Controllers are gathered twice, by the numeric sector index and again by the
                // sector name. This covers both open-world sectors and caves, which are known by
                // name.
                List<SpawnPlacementController> list = SectorSpawner.Get().GetAllSpawnPlacementControllers(_sectorIndex);
                for (int i = 0; i < list.Count; ++i)
                {
                    SpawnPlacementController.Load(list[i], _currentSpawnEventID, _spControllerSpawnFrame);
                }
            }
            {
                List<SpawnPlacementController> list = SectorSpawner.Get().GetAllSpawnPlacementControllers(_sectorName);
                for (int i = 0; i < list.Count; ++i)
                {
                    SpawnPlacementController.Load(list[i], _currentSpawnEventID, _spControllerSpawnFrame);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddToTempFromInRange(ObjectData inData)
        {
            _tempFromInRange.Add(inData);
        }

        /// <summary>
        /// Writes every object currently in WorldData._inRanges plus this sector's out-of-range
        /// objects, so the in-range set is recorded under this sector as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectorSave Save()
        {
            SectorSave res = new SectorSave();
            res.index = _sectorIndex;
            res.name = _sectorName;

            // Both arrays are sized to the combined count. Skipped entries leave null slots:
            // trailing ones in objects and leading ones in spawners.
            int count = WorldData.Get()._inRanges.Count;
            int i;
            count += _outOfRanges.Count;

            // Borrows WorldData's shared scratch list and empties it both before and after use, so
            // a caller must not be holding data in _temp across this call.
            List<ObjectData> parseList = WorldData.Get()._temp;

            int objectCount = 0;
            int spawnCount = 0;
            parseList.Clear();
            parseList.AddRange(WorldData.Get()._inRanges);
            parseList.AddRange(_outOfRanges);
            res.objects = new ObjectSave[count];
            res.spawners = new ObjectSave[count];
            SaveObjectAndSpawner(parseList,res,ref objectCount,ref spawnCount);
            parseList.Clear();

            count = _removedVegetation.Count;
            res.removedCount = count;
            res.removedVegetation = new VegetationSave[count];
            for (i = 0; i < count; ++i)
            {
                res.removedVegetation[i] = _removedVegetation[i];
            }
            return res;
        }

        /// <summary>
        /// Destroyed and scene-owned objects are skipped. ioObjectIndex and ioSpawnerIndex count
        /// what was written, so a caller can continue filling the same arrays across several calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveObjectAndSpawner(List<ObjectData> inParseList, SectorSave ioSave, ref int ioObjectIndex,ref int ioSpawnerIndex)
        {
            ObjectData objectData;
            ItemData itemData;
            PickupData pickupData;
            AlchemyData alchemyData;
            RocksData rocksData;
            ProjectileData projectileData;
            RangeData rangeData;

            int index;

            ObjectSpawner spawner;
            for (int i = 0; i < inParseList.Count; ++i)
            {
                objectData = inParseList[i];
                if (objectData.IsDestroy)
                {
                    continue;
                }
                if (objectData.IsScene)
                {
                    continue;
                }
                if(objectData.IsObjectSpawner)
                {
                    // Spawners fill from the end. With an array length of 5, the first spawner
                    // goes to slot 4 and the second to slot 3.
                    index = ioSave.spawners.Length - ioSpawnerIndex - 1;
                    ioSave.spawners[index] = new ObjectSave();
                    spawner = objectData as ObjectSpawner;
                    spawner.Save(ioSave.spawners[index]);
                    ++ioSpawnerIndex;
                }
                else
                {
                    index = ioObjectIndex;
                    ioSave.objects[index] = new ObjectSave();
                    // An object with no data type is written as a NONE placeholder with a single
                    // NONE option. Load skips entries whose staticDataType is NONE.
                    if (objectData.DataType == ObjectDataType.NONE)
                    {
                        ioSave.objects[index].staticDataType = StaticDataType.NONE;
                        ioSave.objects[index].id = GameDefines.noneString;
                        ioSave.objects[index].options = new OptionSave[1];
                        ioSave.objects[index].options[0] = new OptionSave
                        {
                            staticOptionName = GameDefines.noneString,
                            dynamicOptionName = GameDefines.noneString,
                            type = OptionType.NONE
                        };
                        objectData.Save(ioSave.objects[index]);
                    }
                    else
                    {
                        {
                            // Only Item-typed objects store a quantity. The unlock level comes
                            // from the concrete subtype picked by DataType.
                            if (objectData.DataType == ObjectDataType.Item)
                            {
                                itemData = objectData as ItemData;
                                ioSave.objects[index].quantity = itemData.Count;
                            }
                            {
                                if (objectData.DataType == ObjectDataType.Item)
                                {
                                    pickupData = objectData as PickupData;
                                    ioSave.objects[index].unlockLevel = pickupData._unlockLevel;
                                }
                                else if (objectData.DataType == ObjectDataType.Alchemy)
                                {
                                    alchemyData = objectData as AlchemyData;
                                    ioSave.objects[index].unlockLevel = alchemyData._unlockLevel;
                                }
                                else if (objectData.DataType == ObjectDataType.Rocks)
                                {
                                    rocksData = objectData as RocksData;
                                    ioSave.objects[index].unlockLevel = rocksData._unlockLevel;
                                }
                                else if (objectData.DataType == ObjectDataType.Projectile)
                                {
                                    projectileData = objectData as ProjectileData;
                                    ioSave.objects[index].unlockLevel = projectileData._unlockLevel;
                                }
                                else if (objectData.DataType == ObjectDataType.Range)
                                {
                                    rangeData = objectData as RangeData;
                                    ioSave.objects[index].unlockLevel = rangeData._unlockLevel;
                                }
                            }
                        }
                        // The object's own Save runs first. Type, ID, rule text and condition
                        // state are then written over whatever it set.
                        objectData.Save(ioSave.objects[index]);
                        ioSave.objects[index].staticDataType = objectData.StaticDataType;
                        ioSave.objects[index].id = objectData.StaticID;
                        ioSave.objects[index].ruleText = objectData.RuleText;
                        ioSave.objects[index].conditionStateText = objectData.ConditionStateText;
                    }
                    ++ioObjectIndex;
                }
            }
        }

        /// <summary>
        /// Replaces the live world with this save. The removed vegetation is appended, every
        /// current in-range and out-of-range object is torn down, and the saved objects and
        /// spawners are then recreated as in range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(SectorSave inSave)
        {
            Debug.Assert(inSave != null, "inSave == null");
            _sectorIndex = inSave.index;
            _sectorName = inSave.name;
            int i;
            int count = inSave.removedCount;
            for (i = 0; i < count; ++i)
            {
                _removedVegetation.Add(inSave.removedVegetation[i]);
            }
            // Snapshot of all live objects, taken so that both source lists can be cleared before
            // anything is destroyed.
            int total = WorldData.Get()._inRanges.Count;
            count = OutOfRanges.Count;
            total += count;
            ObjectData[] objects = new ObjectData[total];
            total = 0;
            SwitchOnAll switchOn;
            for (i = 0; i < WorldData.Get()._inRanges.Count; ++i)
            {
                switchOn = WorldData.Get()._inRanges[i] as SwitchOnAll;
                if(!Utility.AreEqual(null,switchOn) &&
                    switchOn.IsOn)
                {
                    switchOn.TurnOffAllStateGameObject();
                }
                objects[total++] = WorldData.Get()._inRanges[i];
            }
            // The out-of-range objects are copied after the in-range ones, starting at the index
            // the first loop stopped at.
            OutOfRanges.CopyTo(objects, total);
            total += count;
            WorldData.Get()._inRanges.Clear();
            OutOfRanges.Clear();
            ObjectData data;
            for (i = 0; i < total; ++i)
            {
                data = objects[i];
                // Items and chests are dropped from the lists but not destroyed; every other
                // snapshotted object is switched off if on, then destroyed.
                if (data.IsItem)
                {
                    continue;
                }
                if (data.IsChest)
                {
                    continue;
                }
                switchOn = data as SwitchOnAll;
                if (!Utility.AreEqual(null, switchOn) &&
                        switchOn.IsOn)
                {
                    switchOn.TurnOffAllStateGameObject();
                }
                GameManager.Instance.DestroyWorldObject(data);
            }
            // makeAllNotInScene stays true only while the saved objects and spawners are created,
            // and it is reset at the end.
            SwitchOnAll.makeAllNotInScene = true;
            count = inSave.objects.Length;
            ObjectSave objectSave;
            ObjectData addData;
            for (i = 0; i < count; ++i)
            {
                objectSave = inSave.objects[i];
                if(objectSave.staticDataType == StaticDataType.NONE)
                {
                    continue;
                }
                // Objects whose ID GetDataType cannot resolve are skipped without any message.
                if (StaticDataManager.Instance.GetDataType(objectSave.id,out addData))
                {
                    addData.Load(objectSave);
                    addData.SetSectorIndex(_sectorIndex, _sectorName);
                    WorldData.Get().AddToInRanges(addData);
                }
            }
            count = inSave.spawners.Length;
            ObjectSpawner spawner;
            for (i = 0; i < count; ++i)
            {
                objectSave = inSave.spawners[i];
                // Spawners are made by ID, and a null result is skipped.
                spawner = StaticDataManager.Instance.MakeObjectSpawner(objectSave.id);
                if (!Utility.AreEqual(null, spawner))
                {
                    spawner.Load(objectSave);
                    spawner.SetSectorIndex(_sectorIndex, _sectorName);
                    WorldData.Get().AddToInRanges(spawner);
                }
            }
            SwitchOnAll.makeAllNotInScene = false;
        }
    }
}
