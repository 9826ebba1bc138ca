using System.Collections.Generic;
using DG.Tweening;
using TalneRex.FX;
using TalneRex.Streaming;
using UnityEngine;

namespace TalneRex.Manager
{
    /// <summary>
    /// Control the behave of load and unload external and internal resources (sprites, videos)
    /// on addressable and loacl
    /// </summary>
    public class ResourceManager : AbstractGameManager
    {
        public static ResourceManager _instance;

        public const float ResourceCountdown = 30f;
        public const float DefaultUnloadUnusedAssetsTimer = 30f * 60;

        public const string MaterialRenderTypeTag = "RenderType";

        /// <summary>
        /// The Default Material we want to use when the resource is not loaded yet or unloaded
        /// </summary>
        [Tooltip("The Default Material we want to use when the resource is not loaded yet or unloaded")]
        public Material defaultMaterial;
        /// <summary>
        /// Like the default material above but empty no color
        /// </summary>
        [Tooltip("Like the default material above but empty no color")]
        public Material emptyMaterial;
        /// <summary>
        /// Shaders we want to integrate between project resources and addressable. So we don't have duplication.
        /// When building addressable, it will check here and switch matched shader to corresponding empty shader.
        /// </summary>
        [Tooltip("Shaders we want to integrate between project resources and addressable. So we don't have duplication. When building addressable, it will check here and switch matched shader to corresponding empty shader.")]
        public Shader[] integrateShaders;

        public readonly List<DynamicResource.DynamicMaterial> delayDynamicMaterials = new List<DynamicResource.DynamicMaterial>();
        public readonly List<DynamicResource.DynamicSound> delayDynamicSounds = new List<DynamicResource.DynamicSound>();
        public readonly List<DynamicResource.DynamicAnimationClips> delayDynamicAnimationClips = new List<DynamicResource.DynamicAnimationClips>();

        public List<BaseCount> _countdownResource = new List<BaseCount>();
        public Dictionary<string, AddressableCount<Sprite>> _sprites = new Dictionary<string, AddressableCount<Sprite>>();
        public List<ParticleSystemLOD> _particleSystemLODs = new List<ParticleSystemLOD>();
        public Dictionary<string, AddressableCount<GameObject>> _prefabs = new Dictionary<string, AddressableCount<GameObject>>();
        public Dictionary<GameObject, AddressableCount<GameObject>> _instantiatedToAddressableCount = new Dictionary<GameObject, AddressableCount<GameObject>>();
        public Dictionary<string, Shader> _integrateShaders = new Dictionary<string, Shader>();

        public List<DelayActivate> _delayActivates = new List<DelayActivate>();
        public List<int> _tempRemove = new List<int>();
        public float _curUnloadTime;

        public AddressableCount<Sprite> _missingSprite;
        public AddressableCount<Sprite> MissingSprite
        {
            get
            {
                if (_missingSprite == null)
                    _missingSprite = new AddressableCount<Sprite> { resourcePath = "MissingSprite" };

                return _missingSprite;
            }
        }
        
        public static bool Available => _instance != null;

        public string DefaultMaterialName
        {
            get => defaultMaterial.name;
            set => defaultMaterial.name = value;
        }

        public string EmptyMaterialName
        {
            get => emptyMaterial.name;
            set => emptyMaterial.name = value;
        }

        public static ResourceManager Instance => _instance;

        public bool Streaming
        {
            get => _streaming;
            set => _streaming = value;
        }

        public int BlockActivateFrame => _blockActivateFrame;

        public string _extraStringA;
        public string _extraStringB;

        public override System.Collections.IEnumerator Init()
        {
            _instance = this;
            yield return null;
        }

        public bool _streaming;
        public int _blockActivateFrame = 4;
    }
}
