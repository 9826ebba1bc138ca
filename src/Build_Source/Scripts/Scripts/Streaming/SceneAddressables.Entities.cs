using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalneRex.Streaming
{
    public partial class SceneAddressables
    {
        // The game's side of the addressables: the world entity that stands for a spawned addressable object.
        public static class Addressables
        {
            // The entity of a spawned object; set up at once from the config, or later through LoadBindSetup when inBindLater.
            public static IEntity SpawnEntityGameobject(GameObject inGameObject, bool inBindLater, AddressableConfig inConfig = null)
            {
                Sector entity = new Sector(StaticDataType.None, inConfig != null ? inConfig.id : inGameObject.name);
                entity._gameObject = inGameObject;
                if (inConfig != null)
                {
                    entity._position = inConfig.position;
                    entity._rotation = inConfig.rotation;
                    entity.SetKinematic(inConfig.isKinematic);
                }
                if (!inBindLater)
                    entity.LoadBindSetup(inConfig != null ? inConfig.type : null, WorldData.Get());
                return entity;
            }
        }
    }

    // What an addressable object is spawned with: its static data table and ID, kinematic or not, and its data's placement.
    public class AddressableConfig
    {
        public bool isKinematic;
        public Vector3 position;
        public Quaternion rotation;
        public StaticData type;
        public string id;
    }

    // An object of the world as the streaming knows it.
    public interface IEntity
    {
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        void LoadBindSetup(StaticData inData, WorldData inWorldData);
    }

    public static class EntityManager
    {
        // An entity that holds only where the object stands.
        public static IEntity TransformDataOnly(GameObject inGameObject)
        {
            return new Sector(StaticDataType.None, inGameObject.name)
            {
                Position = inGameObject.transform.position,
                Rotation = inGameObject.transform.rotation
            };
        }
    }

    // A prefab or scene object that is spawned through the addressables, with the static data type of its entity.
    public class Addressable : MonoBehaviour
    {
        public StaticDataType type;
    }

    // Waits until an addressable operation is done.
    public class WaitForAsyncAction : CustomYieldInstruction
    {
        public AsyncOperationHandle _handle;

        public WaitForAsyncAction(AsyncOperationHandle inHandle)
        {
            _handle = inHandle;
        }

        public override bool keepWaiting => !_handle.IsDone;
    }

    // The addressable GUID of each linked asset, as the content build records them.
    public static class AssetLinks
    {
        public static System.Collections.Generic.Dictionary<Object, string> _guids = new System.Collections.Generic.Dictionary<Object, string>();

        public static string GetGUID(Object inAsset)
        {
            return inAsset != null && _guids.TryGetValue(inAsset, out string guid) ? guid : "";
        }
    }
}
