using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Data
{
    // The open world's zones (one SECTR sector each) and the spawn placements in them; the spawner's own sector
    // (the virtual sector, index ZoneCount) holds what the scenes spawn.
    public class SectorSpawner : MonoBehaviour
    {
        public static SectorSpawner _inst;

        public List<SECTR_Sector> ZoneList = new List<SECTR_Sector>();
        public SECTR_Sector _virtualSector;
        public HashSet<int> _spawnedSectors = new HashSet<int>();

        public static SectorSpawner Get()
        {
            // A scene instance is used first, and a new object is created only when none exists;
            // Unity's null check also catches a destroyed instance.
            if (_inst == null)
                _inst = FindObjectOfType<SectorSpawner>() ?? new GameObject("SectorSpawner").AddComponent<SectorSpawner>();
            return _inst;
        }

        public int ZoneCount => ZoneList.Count;
        /// <summary>
        /// Zones are 0 to ZoneCount-1 and the virtual sector comes just past them; e.g. with 5
        /// zones it is 5, and adding a zone shifts it.
        /// </summary>
        public int VirtualSectorIndex => ZoneCount;

        public SECTR_Sector VirtualSector
        {
            get
            {
                if (_virtualSector == null)
                {
                    _virtualSector = GetComponent<SECTR_Sector>();
                    if (_virtualSector == null)
                        _virtualSector = gameObject.AddComponent<SECTR_Sector>();
                    // The index is stamped only when the sector is first fetched; later changes to
                    // ZoneList leave it as it was.
                    _virtualSector.SectorIndex = VirtualSectorIndex;
                }
                return _virtualSector;
            }
        }

        // The zone of a sector index; the virtual sector for any other (caves, scene spawns).
        public SECTR_Sector FindSector(int inSectorIndex)
        {
            // Out-of-range indices and null zone entries both fall back to the virtual sector.
            return 0 <= inSectorIndex && inSectorIndex < ZoneCount && ZoneList[inSectorIndex] != null ? ZoneList[inSectorIndex] : VirtualSector;
        }

        // The zone nearest to a position.
        public int SectorIndexAt(Vector3 inPosition)
        {
            // With no zones, or only null ones, the result is the virtual sector index.
            int res = VirtualSectorIndex;
            float best = float.MaxValue;
            for (int i = 0; i < ZoneCount; ++i)
            {
                if (ZoneList[i] == null)
                    continue;
                // Squared distances compare the same way as distances and skip the square root; on
                // a tie the lower index is kept.
                float distance = (ZoneList[i].transform.position - inPosition).sqrMagnitude;
                if (distance < best)
                {
                    best = distance;
                    res = i;
                }
            }
            return res;
        }

        // The first time a zone comes in range since the last reset, its spawn placements spawn.
        public void SpawnSector(int inSectorIndex, string inSectorName)
        {
            // Add returns false for an index already spawned, so a sector spawns at most once
            // until Disable or SpawnTimeStampReset clears the set.
            if (!_spawnedSectors.Add(inSectorIndex))
                return;
            WorldData world = WorldData.Get();
            // Without WorldData or sector data nothing spawns, but the index stays marked and is
            // not tried again.
            SectorData sectorData = world != null ? world.GetSectorData(inSectorIndex) : null;
            if (sectorData != null)
                sectorData.SpawnSPController(world.SpawnEventID);
        }

        public void Disable()
        {
            _spawnedSectors.Clear();
        }

        public void SpawnTimeStampReset()
        {
            _spawnedSectors.Clear();
        }

        public List<SpawnPlacementController> GetAllSpawnPlacementControllers(int inSectorIndex)
        {
            List<SpawnPlacementController> res = new List<SpawnPlacementController>();
            // Only real zones count; the virtual or an out-of-range index gives an empty list.
            // Inactive children are included.
            if (0 <= inSectorIndex && inSectorIndex < ZoneCount && ZoneList[inSectorIndex] != null)
                res.AddRange(ZoneList[inSectorIndex].GetComponentsInChildren<SpawnPlacementController>(true));
            return res;
        }

        // The spawn placements of a cave: those of the scene with the cave's name.
        public List<SpawnPlacementController> GetAllSpawnPlacementControllers(string inSectorName)
        {
            List<SpawnPlacementController> res = new List<SpawnPlacementController>();
            // Matched by scene name, among the objects FindObjectsOfType returns across all loaded
            // scenes.
            foreach (SpawnPlacementController controller in FindObjectsOfType<SpawnPlacementController>())
            {
                if (controller.gameObject.scene.name == inSectorName)
                    res.Add(controller);
            }
            return res;
        }
    }

    // The SECTR sectors of the open world, found by distance.
    public class SectorManager : MonoBehaviour
    {
        public static SectorManager _inst;

        [Tooltip("World units per streaming unit")]
        public float streamingScale = 1f;
        public Dictionary<int, SECTR_Chunk> chunks = new Dictionary<int, SECTR_Chunk>();

        public static SectorManager Get()
        {
            if (_inst == null)
                _inst = FindObjectOfType<SectorManager>() ?? new GameObject("SectorManager").AddComponent<SectorManager>();
            return _inst;
        }

        // The sectors whose center lies within inDistance streaming units of inPosition; their chunks are kept by index.
        public void GetSectorsWithinDistance(Vector3 inPosition, float inDistance, SectorManager inManager, bool inIncludeVirtual, bool inSorted, List<SECTR_Sector> outSectors)
        {
            outSectors.Clear();
            // inDistance is in streaming units, scaled by the passed manager's scale; e.g. 10
            // units at scale 4 is 40 world units.
            float distance = inDistance * inManager.streamingScale;
            foreach (SECTR_Sector sector in FindObjectsOfType<SECTR_Sector>())
            {
                // The spawner's own sector is the virtual one, skipped unless asked for.
                if (!inIncludeVirtual && sector.GetComponent<SectorSpawner>() != null)
                    continue;
                // A sector exactly at the limit is kept.
                if (Vector3.Distance(sector.transform.position, inPosition) > distance)
                    continue;
                outSectors.Add(sector);
                // The first chunk found for an index stays, even when it is null; later calls
                // never replace it.
                if (!chunks.ContainsKey(sector.SectorIndex))
                    chunks[sector.SectorIndex] = sector.GetComponent<SECTR_Chunk>();
            }
            if (inSorted)
                outSectors.Sort((a, b) => Vector3.Distance(a.transform.position, inPosition).CompareTo(Vector3.Distance(b.transform.position, inPosition)));
        }
    }

    // Objects leaving the world (exiting the open world or a cave) are handed over here and leave it in order.
    public class OrderManager
    {
        public static OrderManager _inst;
        public static OrderManager Get() => _inst ?? (_inst = new OrderManager());

        static OrderManager()
        {
            // The instance is dropped on engine reset, so the next Get starts with an empty list.
            EngineLoop.AddReset(() => _inst = null);
        }

        public List<ObjectData> _ordered = new List<ObjectData>();

        public void AddObject(ObjectData inData)
        {
            _ordered.Add(inData);
            // OnExitInRange fires only for objects that were in range; the location becomes out of
            // range in every case. An object added twice is listed twice.
            if (inData.CurrentLocation == ObjectData.Location.WorldInRange)
                inData.OnExitInRange();
            inData.CurrentLocation = ObjectData.Location.WorldOutOfRange;
        }
    }

    // Cave entrances: leaving a cave goes back out where it was entered.
    public class EntranceExitEnough
    {
        public static EntranceExitEnough _inst;
        public static EntranceExitEnough Get() => _inst ?? (_inst = new EntranceExitEnough());

        public string NoneString => GameDefines.noneString;

        public string GetNearestEntrance(string inCaveName)
        {
            // inCaveName is not read; the answer is the last entered scene, or the none string
            // when that is unset.
            return string.IsNullOrEmpty(AdditiveSceneEnter.enterExitScene) ? NoneString : AdditiveSceneEnter.enterExitScene;
        }
    }

    public enum TimeStampType
    {
        SpawnWorld,
    }

    // What the world asks of the player: stamps of when things happened to them.
    public class GameAdapter
    {
        public static GameAdapter _inst;
        public static GameAdapter Get() => _inst ?? (_inst = new GameAdapter());

        static GameAdapter()
        {
            // Dropped on engine reset, so the stamps start empty again.
            EngineLoop.AddReset(() => _inst = null);
        }

        public Dictionary<TimeStampType, float> _timeStamps = new Dictionary<TimeStampType, float>();

        public void PlayerApplyTimeStamp(TimeStampType inType)
        {
            // Only the latest Time.time per type is kept; earlier stamps are overwritten.
            _timeStamps[inType] = Time.time;
        }
    }
}
