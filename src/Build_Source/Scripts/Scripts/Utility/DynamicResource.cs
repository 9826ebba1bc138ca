using System;
using System.Collections;
using System.Collections.Generic;
using AwesomeTechnologies.VegetationSystem;
using TalneRex.AI;
using TalneRex.Data;
using TalneRex.Streaming;
using TalneRex.FX;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;

namespace TalneRex
{
    public class DynamicResource : MonoBehaviour
    {
        [Serializable]
        public class DynamicMaterial
        {
            [Tooltip("Which material we want to use")]
            public AssetReference material;
            [Tooltip("Target renderer we want to assign/replace the material")]
            public Renderer targetRenderer;
            [Tooltip("Target fur renderer we want to assign/replace the material")]
            public NeoFurUnityPlugin.NeoFurAsset targetFur;
            [Tooltip("Target death sequencer we want to assign/replace the material")]
            public DeathMaterialSequencer targetDeathSequencer;
            public bool applyAsStoneMaterialOnDeathSequencer;
            [Tooltip("Target particle renderer we want to assign/replace the material")]
            public ParticleSystemRenderer targetParticle;
            [Tooltip("Material index on the target renderer")]
            public int materialIndex;
            [Tooltip("We want to use empty material when the resource is not loaded")]
            public bool defaultIsEmpty;
            public ResourceStatus _loadStatus;
            public int _refCount;

            public void LoadAsync()
            {
                _refCount++;
                if (_loadStatus != ResourceStatus.UnLoaded)
                    return;

                _loadStatus = ResourceStatus.Loading;
                material.LoadAssetAsync<Material>().Completed += OnLoadDone;
            }

            public bool Release()
            {
                _refCount--;

                if (_refCount == 0)
                {
                    if (_loadStatus == ResourceStatus.Loading)
                    {
                        if (material.OperationHandle.IsValid())
                        {
                            material.OperationHandle.Completed += (inMatrial) => { if (_refCount == 0 && _loadStatus == ResourceStatus.Loading) { inMatrial.unLoadReference(); _loadStatus = ResourceStatus.UnLoaded; } };
                            return true;
                        }
                        else
                        {
                            Addressables.Release(material.OperationHandle);
                            material.unLoadReference();
                        }
                    }
                    else
                    {
                        material.unLoadReference();
                    }

                    _loadStatus = ResourceStatus.UnLoaded;
                    return true;
                }

                return false;
            }

            public void OnLoadDone(AsyncOperationHandle<Material> inObject)
            {
                if (_refCount == 0)
                {
                    Addressables.Release(inObject);
                    return;
                }

                Material targetMaterial = inObject.Result;
                _loadStatus = ResourceStatus.Loaded;
                
                if (targetRenderer != null)
                {
                    Material[] sharedMaterials = targetRenderer.sharedMaterials;
                    sharedMaterials[materialIndex] = targetMaterial;
                    targetRenderer.sharedMaterials = sharedMaterials;
                    var customMaterial = targetRenderer.GetComponent<CustomMaterial>();
                    if (customMaterial != null)
                        customMaterial.OnCustomMaterialLoaded(targetRenderer, materialIndex, targetMaterial);
                    targetRenderer.enabled = true;
                }

                if (targetFur != null)
                {
                    targetFur.templateMaterial = targetMaterial;
                    targetFur.RebakeMaterial(true);
                    // If the fur itself is a renderer 
                    
                    Renderer furRenderer = targetFur.GetComponent<Renderer>();
                    if (furRenderer != null)
                        furRenderer.enabled = true;
                }

                if (targetDeathSequencer != null)
                {
                    if(applyAsStoneMaterialOnDeathSequencer)
                        targetDeathSequencer.stoneMaterial = targetMaterial;
                    else
                        targetDeathSequencer.liquidMaterial = targetMaterial;
                }
                
                if (targetParticle != null)
                {
                    targetParticle.sharedMaterial = targetMaterial;
                    targetParticle.enabled = true;
                }
            }
        }
        
        [Serializable]
        public class DynamicSound
        {
            [Tooltip("Which sound group data we want to use")]
            public AssetReference soundGroup;

            public ResourceStatus _loadStatus;
            public int _refCount;
            public SoundGroupData _soundGroupData;

            public void LoadAsync()
            {
                _refCount++;
                if (_loadStatus != ResourceStatus.UnLoaded)
                    return;

                _loadStatus = ResourceStatus.Loading;
                soundGroup.LoadAssetAsync<SoundGroupData>().Completed += OnLoadDone;
            }

            public bool Release()
            {
                _refCount--;

                if (_refCount == 0)
                {
                    if (_loadStatus == ResourceStatus.Loading)
                    {
                        if (soundGroup.OperationHandle.IsValid())
                        {
                            soundGroup.OperationHandle.Completed += (inMatrial) => { if (_refCount == 0 && _loadStatus == ResourceStatus.Loading) { inMatrial.unLoadReference(); _loadStatus = ResourceStatus.UnLoaded; } };
                            return true;
                        }
                        else
                        {
                            Addressables.Release(soundGroup.OperationHandle);
                            soundGroup.unLoadReference();
                        }
                    }
                    else
                    {
                        soundGroup.unLoadReference();
                    }

                    _loadStatus = ResourceStatus.UnLoaded;
                    return true;
                }

                return false;
            }

            public void OnLoadDone(AsyncOperationHandle<SoundGroupData> inObject)
            {
                if (_refCount == 0)
                {
                    Addressables.Release(inObject);
                    return;
                }

                _loadStatus = ResourceStatus.Loaded;
                _soundGroupData = inObject.Result;
            }
        }

        [Serializable]
        public class DynamicAnimationClips
        {
            public AssetReference animationClip;
            [Tooltip("Which sound group data we want to use")]
            public Animation targetAnimation;

            public ResourceStatus _loadStatus;
            public int _refCount;

            public void LoadAsync()
            {
                _refCount++;
                if (_loadStatus != ResourceStatus.UnLoaded)
                    return;

                _loadStatus = ResourceStatus.Loading;
                animationClip.LoadAssetAsync<AnimationClip>().Completed += OnLoadDone;
            }

            public bool Release()
            {
                _refCount--;

                if (_refCount == 0)
                {
                    if (_loadStatus == ResourceStatus.Loading)
                    {
                        if (animationClip.OperationHandle.IsValid())
                        {
                            animationClip.OperationHandle.Completed += (inAnimationClip) => { if (_refCount == 0 && _loadStatus == ResourceStatus.Loading) { inAnimationClip.unLoadReference(); _loadStatus = ResourceStatus.UnLoaded; } };
                            return true;
                        }
                        else
                        {
                            Addressables.Release(animationClip.OperationHandle);
                            animationClip.unLoadReference();
                        }
                    }
                    else
                    {
                        animationClip.unLoadReference();
                    }

                    _loadStatus = ResourceStatus.UnLoaded;
                    return true;
                }

                return false;
            }

            public void OnLoadDone(AsyncOperationHandle<AnimationClip> inObject)
            {
                if (_refCount == 0)
                {
                    Addressables.Release(inObject);
                    return;
                }

                AnimationClip targetClip = inObject.Result;
                _loadStatus = ResourceStatus.Loaded;
                
                if (targetAnimation != null)
                {
                    targetAnimation.AddClip(targetClip, targetClip.name);
                }
            }
        }

        [InspectorButton("Toggle Material", nameof(ToggleMaterial))]
        public bool emptyMaterial;
        [InspectorButton("Auto Fill Dynamic Materials", nameof(AutoFillDynamicMaterials))]
        public string autoFillDynamicMaterials;
        
        public DynamicMaterial[] dynamicMaterials;
        public DynamicSound[] dynamicSounds;
        public DynamicAnimationClips[] dynamicAnimationClips;

        public bool loadOnEnable;
        public Coroutine _endOfFrameLoadAsync;
        private int _loadCount;
        public ExternalTrigger _loadExternalTrigger;
        public ExternalTrigger _unloadExternalTrigger;
        public void OnEnable()
        {
            if (loadOnEnable)
            {
                LoadAsync();
            }
        }

        public IEnumerator EndOfFrameLoadAsync()
        {
            yield return _unloadExternalTrigger;
        }
        
        public void OnDisable()
        {
            if (_endOfFrameLoadAsync != null)
                StopCoroutine(_endOfFrameLoadAsync);
            _endOfFrameLoadAsync = null;
            Release();
        }
        
        public void OnDestroy()
        {
            if (_endOfFrameLoadAsync != null)
                StopCoroutine(_endOfFrameLoadAsync);
            _endOfFrameLoadAsync = null;
            Release();
        }
        
        public void UseLoadExternalTrigger(ExternalTrigger inTrigger)
        {
            if (_unloadExternalTrigger == inTrigger)
                _unloadExternalTrigger = null;
            _loadExternalTrigger = inTrigger;
            LoadAsync();
        }
        
        public void UseUnloadExternalTrigger(ExternalTrigger inTrigger)
        {
            if (_loadExternalTrigger == inTrigger)
                _loadExternalTrigger = null;
            _unloadExternalTrigger = inTrigger;
            _endOfFrameLoadAsync = StartCoroutine(EndOfFrameLoadAsync());
        }
        
        public void LoadAsync()
        {
            _loadCount++;

            for (int j = 0; j < dynamicMaterials.Length; ++j)
            {
                dynamicMaterials[j].LoadAsync();
            }   
            for (int j = 0; j < dynamicSounds.Length; ++j)
            {
                dynamicSounds[j].LoadAsync();
            }
            for (int j = 0; j < dynamicAnimationClips.Length; ++j)
            {
                dynamicAnimationClips[j].LoadAsync();
            }
        }
        
        public void Release()
        {
            if (_loadCount == 0)
                return;
            _loadCount--;
            for (int j = 0; j < dynamicMaterials.Length; ++j)
            {
                if (dynamicMaterials[j].Release() && dynamicMaterials[j].targetRenderer != null)
                    dynamicMaterials[j].targetRenderer.enabled = false;
            }   
            for (int j = 0; j < dynamicSounds.Length; ++j)
            {
                dynamicSounds[j].Release();
            }
            for (int j = 0; j < dynamicAnimationClips.Length; ++j)
            {
                dynamicAnimationClips[j].Release();
            }  
        }

        public void AutoFillDynamicMaterials()
        {
#if UNITY_EDITOR
            var childRenderers = new List<Renderer>();
            childRenderers.AddRange(transform.GetComponentsInChildren<Renderer>());
            List<DynamicMaterial> dynamicMaterialList = new List<DynamicMaterial>();
            if (dynamicMaterials != null && dynamicMaterials.Length > 0)
            {
                dynamicMaterialList.AddRange(dynamicMaterials);
            }

            for (int i = 0; i < dynamicMaterialList.Count; ++i)
            {
                var target = dynamicMaterialList[i];
                if (target.targetRenderer != null)
                {
                    if (childRenderers.Contains(target.targetRenderer))
                        childRenderers.Remove(target.targetRenderer);
                }
                else if (target.targetFur != null)
                {
                    if (childRenderers.Contains(target.targetFur.meshRenderer))
                        childRenderers.Remove(target.targetFur.meshRenderer);
                }
                else if (target.targetDeathSequencer != null)
                {
                    if (childRenderers.Contains(target.targetDeathSequencer.renderer))
                        childRenderers.Remove(target.targetDeathSequencer.renderer);
                }
                if (target.material.editorAsset == null)
                {
                    dynamicMaterialList.RemoveAt(i);
                    --i;
                }
            }

            for (int i = 0; i < childRenderers.Count; ++i)
            {
                for (int j = 0; j < childRenderers[i].sharedMaterials.Length; ++j)
                {
                    var targetRenderer = childRenderers[i];

                    Material targetMaterial = targetRenderer.sharedMaterials[j];
                    AssetReference assetReference = AssetLinks.GetAssetReference(targetMaterial);
                    if (assetReference == null)
                        continue;

                    dynamicMaterialList.Add(new DynamicMaterial()
                    {
                        material = assetReference,
                        targetRenderer = targetRenderer,
                        materialIndex = j,
                        defaultIsEmpty = true
                    });
                }
            }

            dynamicMaterials = dynamicMaterialList.ToArray();

            Debug.LogWarning("Dynamic Materials Are Automatically Filled, Please Check If It Fits What You Want!", gameObject);
#endif
        }
        
        public void ToggleMaterial()
        {
#if UNITY_EDITOR
            for (int i = 0; i < dynamicMaterials.Length; ++i)
            {
                var target = dynamicMaterials[i];
                var renderer = target.targetRenderer;
                var materialIndex = target.materialIndex;
                if (target.defaultIsEmpty)
                {
                    if(renderer == null)
                        continue;
                    
                    Material[] sharedMaterials = renderer.sharedMaterials;
                    if (sharedMaterials[materialIndex] == VegetationSystemPro.EmptyMaterial)
                    {
                        Material editorMaterial = target.material.editorAsset as Material;
                        
                        var customMaterial = renderer.GetComponent<CustomMaterial>();
                        if (customMaterial != null)
                            customMaterial.OnCustomMaterialLoaded(renderer, materialIndex, editorMaterial);
                        
                        sharedMaterials[materialIndex] = editorMaterial;
                    }
                    else
                        sharedMaterials[materialIndex] = VegetationSystemPro.EmptyMaterial;
                    renderer.sharedMaterials = sharedMaterials;
                }
            }
#endif
        }
    }
}
