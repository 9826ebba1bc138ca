using UnityEngine;

namespace TalneRex.Data
{
    // An object that a scene spawns into a sector (an "ordinal" instance): its data, and the object standing for it
    // under the sector spawner's virtual sector.
    public class Sector : ObjectData, Streaming.IEntity
    {
        public StaticDataType _type;
        public GameObject _gameObject;
        public StaticData _staticData;

        public Sector(StaticDataType inType, string inStaticID) : base(inStaticID, WorldData.MaxObjectInRangeRadius, Vector3.zero, Quaternion.identity, false)
        {
            _type = inType;
            _isSceneSpawned = true;
        }

        public override StaticDataType StaticDataType => _type;

        public Transform transform => _gameObject.transform;

        public override Vector3 Position
        {
            get => _gameObject != null ? _gameObject.transform.position : base.Position;
            set
            {
                base.Position = value;
                if (_gameObject != null)
                    _gameObject.transform.position = value;
            }
        }

        public static Sector MakeOrdinalInstance(StaticDataType inType, string inStaticID)
        {
            Sector res = new Sector(inType, inStaticID);
            res._gameObject = new GameObject(inStaticID);
            res._gameObject.transform.SetParent(SectorSpawner.Get().VirtualSector.transform, false);
            return res;
        }

        public void SetKinematic(bool inIsKinematic)
        {
            IsKinematic = inIsKinematic;
            Rigidbody body = _gameObject.GetComponent<Rigidbody>();
            if (body != null)
                body.isKinematic = inIsKinematic;
        }

        public void HandleSectorIndexChanged(int inSectorIndex, string inSectorName)
        {
            SetSectorIndex(inSectorIndex, inSectorName);
        }

        // Takes its static data table and joins the world's objects in range.
        public void LoadBindSetup(StaticData inData, WorldData inWorldData)
        {
            _staticData = inData;
            inWorldData.AddToInRanges(this);
        }
    }

    // A spawner kept as world data: saved and loaded with its sector.
    public class ObjectSpawner : ObjectData
    {
        public ObjectSpawner(string inID) : base(inID, WorldData.MaxObjectInRangeRadius, Vector3.zero, Quaternion.identity, false) { }
    }

    // A switch object whose state objects turn on together; loading a sector turns them all off first.
    public class SwitchOnAll : ObjectData
    {
        // While a sector loads, switches do not count as part of the scene.
        public static bool makeAllNotInScene;

        public GameObject[] _stateGameObjects = new GameObject[0];
        public bool _isOn;

        public SwitchOnAll(string inID) : base(inID, WorldData.MaxObjectInRangeRadius, Vector3.zero, Quaternion.identity, false) { }

        public bool IsOn => _isOn;

        public void TurnOffAllStateGameObject()
        {
            foreach (GameObject state in _stateGameObjects)
            {
                if (state != null)
                    state.SetActive(false);
            }
            _isOn = false;
        }
    }

    // The item data of pickups, alchemy ingredients and rocks.
    public class PickupData : ItemData { }
    public class AlchemyData : ItemData { }
    public class RocksData : ItemData { }
}
