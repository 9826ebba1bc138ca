/*
 * Holds the persistent world model: a SectorData per open-world sector index, one per cave name,
 * and the shared list of objects currently in range. RangeCheck moves objects between each
 * sector's out-of-range list and _inRanges by distance from a centre point, in the open world or
 * in the current cave. EnterCave, ExitOpenWorld and ExitCave switch between the open world and
 * caves, handing off the live objects. Save and Load convert the whole model to and from a
 * WorldSave. The respawn timer advances the spawn event ID that SectorData compares against when
 * reloading controllers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TalneRex.Manager;
namespace TalneRex.Data
{
    public partial class WorldData
    {
        /// <summary>
        /// A record of an object placed by the scene, stored per sector keyed by its local position
        /// so it can be respawned when a cave is entered.
        /// </summary>
        public class SceneSpawnedObject
        {
            public StaticDataType type;
            public string staticID;
            public Vector3 position;
            public Quaternion rotation;
            public bool isKinematic;
        }
        public const float ObjectYInCave = -500f;
        /// <summary>
        /// The distance used both to find nearby sectors and to decide when an in-range object
        /// falls out of range.
        /// </summary>
        public const float MaxObjectInRangeRadius = 250f;
        public const float OutOfRangeScale = 1.05f;
        public const int ActivateCountPerFrame = 1;

        /// <summary>
        /// Incremented by Clear, RespawnEvent and Update when the respawn timer fills. A changed
        /// value makes SectorData.SpawnSPController, when given it, treat the next call as a new
        /// spawn event.
        /// </summary>
        public uint _spawnEventID;
        public Dictionary<string, object> autoSaveData = new Dictionary<string, object>();

        public float _loadedTimeOfDay;
        public float _respawnTimer;

        /// <summary>
        /// Null while in the open world. Several methods branch on this to tell whether the player
        /// is inside a cave.
        /// </summary>
        public SectorData _enterCaveSector;
        public bool _needRangeCheck;

        /// <summary>
        /// Open-world sectors by index. Save, Load, RemoveVegetation and AddToOutOfRanges index
        /// into this directly and throw if the key is missing.
        /// </summary>
        public Dictionary<int, SectorData> _allSectorData = new Dictionary<int, SectorData>();
        /// <summary>
        /// Cave sectors by name. All of them carry SectorData.InvalidSectorIndex.
        /// </summary>
        public Dictionary<string, SectorData> _caveSectorData = new Dictionary<string, SectorData>();

        /// <summary>
        /// The objects that are currently active. RangeCheck, the cave transitions and
        /// SectorData.Load all add to or empty this one shared list.
        /// </summary>
        public List<ObjectData> _inRanges = new List<ObjectData>();

        /// <summary>
        /// Chunks for the sectors found near the last open-world range centre. The list is rebuilt
        /// on every open-world RangeCheck.
        /// </summary>
        public Dictionary<int,SECTR_Chunk> _sectrChunks = new Dictionary<int,SECTR_Chunk>();

        public List<SECTR_Sector> _tempSectrs = new List<SECTR_Sector>();
        public List<int> _tempRemoveIntBase = new List<int>();
        public List<string> _tempRemoveStringBase = new List<string>();
        /// <summary>
        /// Shared scratch list, also borrowed by SectorData.Save. Each user empties it before
        /// filling it.
        /// </summary>
        public List<ObjectData> _temp = new List<ObjectData>();

        public uint SpawnEventID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _spawnEventID;
            }
        }
        public float LoadedTimeOfDay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _loadedTimeOfDay;
            }
        }
        public float RespawnTimer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _respawnTimer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _respawnTimer = value;
            }
        }
        /// <summary>
        /// Falls back to the entrance/exit "none" string when no cave is entered.
        /// </summary>
        public string EnterCaveName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if(Utility.AreEqual(null, _enterCaveSector))
                {
                    return EntranceExitEnough.Get().NoneString;
                }
                return _enterCaveSector.SectorName;
            }
        }
        public bool NeedRangeCheck
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _needRangeCheck;
            }
        }

        /// <summary>
        /// Resets the timers and every sector collection. Keeping the SECTR chunks is optional;
        /// clearing scene-spawned state is also optional, and when chosen it advances the spawn
        /// event ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear(bool inIncludeSectrChunks=true,bool inIncludeSceneSpawnedObjectsAndSPControllers=true)
        {
            _loadedTimeOfDay = TimeOfDayNow;
            _respawnTimer = 0f;

            _enterCaveSector = null;
            _needRangeCheck = false;
            if(inIncludeSectrChunks)
            {
                _sectrChunks.Clear();
            }
            _allSectorData.Clear();
            _caveSectorData.Clear();
            _inRanges.Clear();
            _tempSectrs.Clear();
            _tempRemoveIntBase.Clear();
            _tempRemoveStringBase.Clear();
            _temp.Clear();
            if(inIncludeSceneSpawnedObjectsAndSPControllers)
            {
                ++_spawnEventID;
            }
        }

        /// <summary>
        /// Objects placed by the scene are never removed through this path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(ObjectData inData)
        {
            if(inData.IsSceneSpawned)
            {
                return;
            }
            inData.RemoveFromInRange();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddToInRanges(ObjectData inData)
        {
            inData.SwitchInRange();
        }

        /// <summary>
        /// A cave sentinel sector is swapped for the open-world sector named by the object's own
        /// SectorIndex. That index must exist in _allSectorData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddToOutOfRanges(ObjectData inData,SectorData inSpecificSector)
        {
            if(inSpecificSector.IsScave)
            {
                inSpecificSector = _allSectorData[inData.SectorIndex];
            }
            inSpecificSector.OutOfRanges.Add(inData);
        }

        /// <summary>
        /// Runs the DataHandler check first, then moves objects in two phases. In the first,
        /// out-of-range objects near the centre are brought in. In the second, in-range objects
        /// that are too far away are sent out. Any object that enters range sets _needRangeCheck.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RangeCheck(InGameMode inInGameMode,Vector3 inRangeCenter)
        {
            DataHandler.Instance.RangeCheck(inInGameMode, inRangeCenter);
            if(inInGameMode.OpenWorld)
            {
                SectorData sectorData;
                SectorData delaySpecificSectorData;
                List<ObjectData> checkList;
                ObjectData checkData;
                // Cleared so that only chunks near the current centre remain. GetSectrChunk
                // returns Invalid for all others.
                _sectrChunks.Clear();
                // The radius is divided by the sector manager's streaming scale. For example, a
                // scale of 2 searches 250 / 2 = 125 in the manager's units.
                SectorManager.Get().GetSectorsWithinDistance(inRangeCenter, MaxObjectInRangeRadius / SectorManager.Get().streamingScale, SectorManager.Get(), false, false, _tempSectrs);
                // Post In
                for (int i = 0; i < _tempSectrs.Count; ++i)
                {
                    sectorData = GetSectorData(_tempSectrs[i].SectorIndex);
                    if(Utility.AreEqual(null, sectorData))
                    {
                        continue;
                    }
                    _sectrChunks[_tempSectrs[i].SectorIndex] = SectorManager.Get().chunks[_tempSectrs[i].SectorIndex];
                    SectorSpawner.Get().SpawnSector(sectorData._sectorIndex, sectorData._sectorName);
                    checkList = sectorData._outOfRanges;
                    // Walks backwards. If SwitchInRange removes the entry from checkList, indices
                    // not yet visited do not shift.
                    for (int ii = checkList.Count - 1; 0 <= ii; --ii)
                    {
                        checkData = checkList[ii];
                        if (checkData.IsDestroy)
                        {
                            continue;
                        }
                        // An object enters range when In, tested against the spawned sector's
                        // transform and the range centre with a margin of 0, succeeds.
                        if (checkData.In(SectorSpawner.Get().FindSector(sectorData._sectorIndex).transform, inRangeCenter, 0))
                        {
                            checkData.SwitchInRange(checkList);
                            _needRangeCheck = true;
                        }
                    }
                }
                // Post Out
                checkList = _inRanges;
                // Scene-spawned objects are never sent out of range here. They stay in _inRanges
                // until a transition clears it.
                for (int ii = checkList.Count - 1; 0 <= ii; --ii)
                {
                    checkData = checkList[ii];
                    if (checkData.IsDestroy)
                    {
                        continue;
                    }
                    if (checkData.IsSceneSpawned)
                    {
                        continue;
                    }
                    if (checkData.Out(inRangeCenter, SectorSpawner.Get().VirtualSector.transform.position, MaxObjectInRangeRadius))
                    {
                        // The sector is read before SwitchInRange runs, so the sector used
                        // afterwards is the one the object had while in range.
                        delaySpecificSectorData = checkData.SectorData;
                        checkData.SwitchInRange(checkList);
                        // An object without a sector is switched out but not placed in any
                        // out-of-range list.
                        if (Utility.AreEqual(null, delaySpecificSectorData))
                        {
                            continue;
                        }
                        AddToOutOfRanges(checkData, delaySpecificSectorData);
                    }
                }
                _tempSectrs.Clear();
            }
            else
            {
                // In cave mode with no entered cave there is nothing to check.
                if(Utility.AreEqual(null, _enterCaveSector))
                {
                    return;
                }
                List<ObjectData> checkList;
                ObjectData checkData;
                // Post In
                checkList = _enterCaveSector.OutOfRanges;
                for (int ii = checkList.Count - 1; 0 <= ii; --ii)
                {
                    checkData = checkList[ii];
                    if (checkData.IsDestroy)
                    {
                        continue;
                    }
                    if (checkData.In(SectorSpawner.Get().FindSector(_enterCaveSector.SectorIndex).transform, inRangeCenter, 0))
                    {
                        checkData.SwitchInRange(checkList);
                        _needRangeCheck = true;
                    }
                }
                // Post Out
                checkList = _inRanges;
                for (int ii = checkList.Count - 1; 0 <= ii; --ii)
                {
                    checkData = checkList[ii];
                    if (checkData.IsDestroy)
                    {
                        continue;
                    }
                    if (checkData.IsSceneSpawned)
                    {
                        continue;
                    }
                    // In a cave the distance test uses the cave sector's own position, not the
                    // virtual open-world sector.
                    if (checkData.Out(inRangeCenter, SectorSpawner.Get().FindSector(_enterCaveSector.SectorIndex).transform.position, MaxObjectInRangeRadius))
                    {
                        checkData.SwitchInRange(checkList);
                        // Added directly to the cave's list. The IsScave redirect in
                        // AddToOutOfRanges would move the object to an open-world sector instead.
                        _enterCaveSector.OutOfRanges.Add(checkData);
                    }
                }
            }
        }

        /// <summary>
        /// Throws if inSector has no SectorData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveVegetation(int inSector, Vector3 inPosition,string inID)
        {
            _allSectorData[inSector].AddVegetation(inPosition, inID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<VegetationSave> GetRemovedVegetation(int inSector)
        {
            return _allSectorData[inSector].GetVegetation();
        }

        /// <summary>
        /// Concatenates each sector's records in dictionary enumeration order. The list is new, but
        /// it holds the same records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<VegetationSave> GetAllRemovedVegetation()
        {
            SectorData[] sectorData = _allSectorData.Values.ToArray();
            List<VegetationSave> res = new List<VegetationSave>();
            for (int i=0;i< sectorData.Length;++i)
            {
                res.AddRange(sectorData[i].GetVegetation());
            }
            return res;
        }

        /// <summary>
        /// Scene objects are always recorded in the virtual sector's data, using the transform's
        /// local position and rotation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSceneSpawnedObject(StaticDataType inType, string inStaticID, Transform inTransform, bool inIsKinematic)
        {
            return _allSectorData[SectorSpawner.Get().VirtualSectorIndex].AddSceneSpawnedObject(inType, inStaticID, inTransform.localPosition, inTransform.localRotation, inIsKinematic);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RespawnEvent()
        {
            ++_spawnEventID;
        }

        /// <summary>
        /// Returns null rather than throwing, which lets RangeCheck skip sectors without data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectorData GetSectorData(int inSectorIndex)
        {
            SectorData res;
            if(_allSectorData.TryGetValue(inSectorIndex,out res))
            {
                return res;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectorData GetSectorData(string inSectorName)
        {
            SectorData res;
            if(_caveSectorData.TryGetValue(inSectorName,out res))
            {
                return res;
            }
            return null;
        }

        /// <summary>
        /// Returns SECTR_Chunk.Invalid for any sector not found by the latest open-world
        /// RangeCheck.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SECTR_Chunk GetSectrChunk(int inSectrIndex)
        {
            SECTR_Chunk res;
            if(_sectrChunks.TryGetValue(inSectrIndex,out res))
            {
                return res;
            }
            return SECTR_Chunk.Invalid;
        }

        /// <summary>
        /// Hands every live object except scene-spawned ones to other managers, then empties the
        /// in-range list, every sector's out-of-range list, the chunk map and all cave sectors. The
        /// before, after and exit events fire around this work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExitOpenWorld()
        {
            _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnBeforeExitOpenWorld);
            _temp.Clear();
            _temp.AddRange(_inRanges);
            int i;
            // The snapshot is filtered backwards so RemoveAt does not skip the element that
            // follows a removed one.
            for (i = _temp.Count - 1; 0 <= i; --i)
            {
                if (_temp[i].IsSceneSpawned)
                {
                    _temp.RemoveAt(i);
                }
            }
            // From the open world every object goes to OrderManager. From a cave, items, chests
            // and actors are converted instead, and the rest are ordered.
            if(Utility.AreEqual(null, _enterCaveSector))
            {
                for (i = 0; i < _temp.Count; ++i)
                {
                    OrderManager.Get().AddObject(_temp[i]);
                }
            }
            else
            {
                for (i = 0; i < _temp.Count; ++i)
                {
                    if (_temp[i].IsItem || _temp[i].IsChest || _temp[i].IsActor)
                    {
                        GameManager.Instance.ConvertObject(_temp[i]);
                    }
                    else
                    {
                        OrderManager.Get().AddObject(_temp[i]);
                    }
                }
            }
            _inRanges.Clear();
            foreach(var pair in _allSectorData)
            {
                pair.Value._outOfRanges.Clear();
            }
            _sectrChunks.Clear();
            _caveSectorData.Clear();
            _enterCaveSector = null;
            // Forces a fresh range check after the transition.
            _needRangeCheck = true;
            SectorSpawner.Get().Disable();
            MiniMapUI.Get().ReturnToOpenWorld();
            _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnAfterExitOpenWorld);
            _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnExitOpenWorld);
        }

        /// <summary>
        /// The open-world teardown runs only when arriving from the open world. Moving between
        /// caves skips it and keeps _inRanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterCave(string inCaveName)
        {
            if(Utility.AreEqual(null, _enterCaveSector))
            {
                _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnBeforeExitOpenWorld);
                _temp.Clear();
                _temp.AddRange(_inRanges);
                _sectrChunks.Clear();
                for (int i = 0; i < _temp.Count; ++i)
                {
                    OrderManager.Get().AddObject(_temp[i]);
                }
                _inRanges.Clear();
                SectorSpawner.Get().Disable();
                _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnAfterExitOpenWorld);
                _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnExitOpenWorld);
                _needRangeCheck = true;
            }
            // Reuses the saved cave sector if one exists. Otherwise it creates one with the
            // sentinel index, registered under the cave name.
            _enterCaveSector = GetSectorData(inCaveName);
            if(Utility.AreEqual(null, _enterCaveSector))
            {
                _enterCaveSector = new SectorData();
                _enterCaveSector._sectorIndex = SectorData.InvalidSectorIndex;
                _enterCaveSector._sectorName = inCaveName;
                _caveSectorData.Add(inCaveName, _enterCaveSector);
            }
            // The spawn time stamp is reset before the cave's scene objects are respawned. The
            // scene load follows, and then the enter event.
            SectorSpawner.Get().SpawnTimeStampReset();
            _enterCaveSector.SpawnSceneSpawnedObject(this);
            GameAdapter.Get().PlayerApplyTimeStamp(TimeStampType.SpawnWorld);
            ApplicationManager.Instance.LoadDataForCaveScene = false;
            ApplicationManager.Instance.LoadDataForInGameDynamic = true;
            ApplicationManager.Instance.LoadDataForInGameStatic = false;
            ApplicationManager.Instance.LoadSceneIn(_enterCaveSector.SectorName);
            _eventCaller.InvokeAll(event_id.WorldMajorEvent_OnEnterCave);
            // Entering a cave restarts the time-of-day reference and the respawn timer, just as
            // Clear does.
            _loadedTimeOfDay = TimeOfDayNow;
            _respawnTimer = 0f;
        }

        /// <summary>
        /// Requires a current cave, because it reads _enterCaveSector.SectorName without a null
        /// check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExitCave()
        {
            ApplicationManager.Instance.LoadSceneOut(EntranceExitEnough.Get().GetNearestEntrance(_enterCaveSector.SectorName));
        }

        /// <summary>
        /// Writes one SectorSave per zone index 0 to ZoneCount-1, followed by one per cave, so the
        /// array length is ZoneCount plus the cave count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorldSave Save()
        {
            WorldSave save = new WorldSave();
            save.spawnEventID = _spawnEventID;
            save.timeOfDay = _loadedTimeOfDay;
            save.respawnTimer = _respawnTimer;

            int zoneCount = SectorSpawner.Get().ZoneCount;
            save.allSectors = new SectorSave[zoneCount + _caveSectorData.Count];
            SectorData sectorData;
            int objectSaveCount;
            int spawnerSaveCount;
            int i, j;
            int index = 0;
            for (i = 0; i < zoneCount; ++i)
            {
                _temp.Clear();
                // TryGetValue sets sectorData to null when the zone has no data, and the null
                // branch below relies on that.
                if (_allSectorData.TryGetValue(i, out sectorData))
                {
                    _temp.AddRange(sectorData.OutOfRanges);
                }
                // In-range objects are filed under their zone only in the open world. Inside a
                // cave _inRanges holds cave objects.
                if (Utility.AreEqual(null, _enterCaveSector))
                {
                    for (j = 0; j < _inRanges.Count; ++j)
                    {
                        if (_inRanges[j].SectorIndex == i)
                        {
                            _temp.Add(_inRanges[j]);
                        }
                    }
                }

                save.allSectors[index] = new SectorSave();
                // Both arrays take the full gathered count. SaveObjectAndSpawner leaves unused
                // slots null.
                save.allSectors[index].objects = new ObjectSave[_temp.Count];
                save.allSectors[index].spawners = new ObjectSave[_temp.Count];
                objectSaveCount = 0;
                spawnerSaveCount = 0;
                SectorData.SaveObjectAndSpawner(_temp, save.allSectors[index], ref objectSaveCount, ref spawnerSaveCount);
                // A zone without data still gets a record, named from ZoneList, with no removed
                // vegetation.
                if (Utility.AreEqual(null, sectorData))
                {
                    save.allSectors[index].index = i;
                    save.allSectors[index].name = SectorSpawner.Get().ZoneList[i].name;
                    save.allSectors[index].removedCount = 0;
                    save.allSectors[index].removedVegetation = new VegetationSave[0];
                }
                else
                {
                    save.allSectors[index].index = sectorData._sectorIndex;
                    save.allSectors[index].name = sectorData._sectorName;
                    save.allSectors[index].removedCount = sectorData._removedVegetation.Count;
                    save.allSectors[index].removedVegetation = new VegetationSave[save.allSectors[index].removedCount];
                    for (j = 0; j < save.allSectors[index].removedCount; ++j)
                    {
                        save.allSectors[index].removedVegetation[j] = sectorData._removedVegetation[j];
                    }
                }
                ++index;
            }
            _temp.Clear();
            // Caves are saved through SectorData.Save, which also reads the current _inRanges and
            // reuses _temp. That is why _temp is cleared first.
            foreach (var pair in _caveSectorData)
            {
                save.allSectors[index] = pair.Value.Save();
                ++index;
            }
            return save;
        }

        /// <summary>
        /// Rebuilds sector data from a save, leaving all loaded objects out of range. It then fixes
        /// objects filed under the wrong sector and advances the respawn timer for the time that
        /// passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load(WorldSave inSave)
        {
            Debug.Assert(inSave != null, "inSave == null");
            Debug.Assert(inSave.allSectors != null, "inSave.allSectors == null");
            _spawnEventID = inSave.spawnEventID;
            _loadedTimeOfDay = inSave.timeOfDay;
            _respawnTimer = inSave.respawnTimer;
            // The time of the first object in the first sector, or the game start time when that
            // sector has no objects.
            float latestTimeOfDay = GameData.CR.game_time.gameStartTime;
            if (0 != inSave.allSectors.Length && 0 != inSave.allSectors[0].objects.Length)
            {
                latestTimeOfDay = inSave.allSectors[0].objects[0].timeOfDay;
            }
            string tmp;
            ObjectData data;
            for (int i = 0; i < inSave.allSectors.Length; ++i)
            {
                SectorSave sectorSave = inSave.allSectors[i];
                // Skips all-default records. For example, a sector with no objects, spawners or
                // vegetation, an empty name and index 0 is ignored.
                if (sectorSave.objects.Length == 0 &&
                    sectorSave.spawners.Length == 0 &&
                    sectorSave.removedVegetation.Length == 0 &&
                    string.IsNullOrEmpty(sectorSave.name) &&
                    sectorSave.index == default(int))
                {
                    continue;
                }
                SectorData sectorData;
                // Records carrying the sentinel index are caves and are keyed by name. All others
                // are keyed by index, and missing entries are created as needed.
                if (sectorSave.index == SectorData.InvalidSectorIndex)
                {
                    if(!_caveSectorData.TryGetValue(sectorSave.name, out sectorData))
                    {
                        sectorData = new SectorData();
                        _caveSectorData.Add(sectorSave.name, sectorData);
                    }
                }
                else
                {
                    if (!_allSectorData.TryGetValue(sectorSave.index, out sectorData))
                    {
                        sectorData = new SectorData();
                        _allSectorData.Add(sectorSave.index, sectorData);
                    }
                }
                sectorData._sectorIndex = sectorSave.index;
                sectorData._sectorName = sectorSave.name;
                for (int ii = 0; ii < sectorSave.objects.Length; ++ii)
                {
                    data = GameManager.Instance.MakeWorldObject(sectorSave.objects[ii].ruleText, sectorSave.objects[ii].conditionStateText, sectorSave.objects[ii].id);
                    if (Utility.AreEqual(data, null))
                    {
                        continue;
                    }
                    // Chests take their current position and rotation as dynamic values before
                    // Load.
                    if (data.DataType == ObjectDataType.Chest)
                    {
                        data._positionDynamic = data.Position;
                        data._rotationDynamic = data.Rotation;
                    }
                    data.Load(sectorSave.objects[ii]);
                    // A saved object at a scene-spawned position is logged with its ID and
                    // position, then destroyed, so scene objects are not duplicated.
                    if (sectorData._sceneSpawnedObjects.ContainsKey(data._positionDynamic))
                    {
                        tmp = string.Format("{0}\n{1}", data.StaticID, data._positionDynamic);
                        Debug.LogWarning(tmp);
                        GameManager.Instance.DestroyWorldObject(data);
                        continue;
                    }
                    // Only objects whose sector matches this record are stored in this pass.
                    if (data.SectorIndex == sectorData.SectorIndex)
                    {
                        sectorData._outOfRanges.Add(data);
                        data.IsDirty = data.IsDirty;
                    }
                }
                for (int ii = 0; ii < sectorSave.spawners.Length; ++ii)
                {
                    data = StaticDataManager.Instance.MakeObjectSpawner(sectorSave.spawners[ii].id);
                    if (Utility.AreEqual(data, null))
                    {
                        continue;
                    }
                    data.Load(sectorSave.spawners[ii]);
                    if (sectorSave.index == data.SectorIndex)
                    {
                        sectorData._outOfRanges.Add(data);
                        data.IsDirty = data.IsDirty;
                    }
                }
                sectorData._removedVegetation.AddRange(sectorSave.removedVegetation);
                // On the last zone index, the virtual sector's removed vegetation is appended too.
                // This requires _allSectorData to contain VirtualSectorIndex.
                if (i == (SectorSpawner.Get().ZoneCount - 1))
                {
                    sectorData._removedVegetation.AddRange(_allSectorData[SectorSpawner.Get().VirtualSectorIndex]._removedVegetation);
                }
            }
            // Second pass: BindCurrentData runs on every object. Entries whose SectorIndex then
            // differs are moved to that sector's list, unless they are already there. Every zone
            // index, and every such target index, must have SectorData.
            for (int i = 0; i < SectorSpawner.Get().ZoneCount; ++i)
            {
                for(int ii= _allSectorData[i]._outOfRanges.Count - 1;0 <= ii;--ii)
                {
                    data = _allSectorData[i]._outOfRanges[ii];
                    data.BindCurrentData();
                    if(data.SectorIndex == _allSectorData[i].SectorIndex)
                    {
                        continue;
                    }
                    if(_allSectorData[data.SectorIndex]._outOfRanges.Contains(data))
                    {
                        continue;
                    }
                    _allSectorData[i]._outOfRanges.RemoveAt(ii);
                    _allSectorData[data.SectorIndex]._outOfRanges.Add(data);
                }
            }
            // The elapsed time, latestTimeOfDay minus _loadedTimeOfDay, is scaled by the day
            // length and the kill-rate constants. When the two are equal nothing is added.
            _respawnTimer += (latestTimeOfDay - _loadedTimeOfDay) / GameDefines.gameDayLength_0600_max_1800_min * (WorldDefine.KillRateYearLifeTime * Time.fixedDeltaTime) * WorldDefine.KillRateSpawnTimeOpenness;
            return true;
        }

        /// <summary>
        /// The timer resets to 0 and the overshoot is dropped. For example, with a maximum of 10, a
        /// timer of 9.8 and a delta of 0.5 give 10.3, which becomes 0 rather than 0.3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float deltaTime)
        {
            _respawnTimer += deltaTime;
            if(_respawnTimer >= WorldDefine.RespawnTimerMax)
            {
                _respawnTimer = 0f;
                ++_spawnEventID;
            }
        }

        /// <summary>
        /// Objects marked none always return false. Any other object returns the result of its own
        /// OnEnterInRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ProcessFirstInRangeOption(ObjectData inData)
        {
            if (inData.IsNone)
            {
                return false;
            }
            return inData.OnEnterInRange();
        }
    }
}
