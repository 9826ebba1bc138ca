/*
 * Swaps a character's renderers to death or stone materials, then drives the fade and glow of that
 * look from progress values passed in by the caller. Awake gathers the renderers once into three
 * parallel lists (renderer, materials before the swap, original shared materials) and records each
 * fur asset's starting shell count. TimeSync applies the swap once, and ResetMaterials restores
 * the originals and rearms it. The fade, glow, shell and effect methods are then called with a
 * progress value. Child renderers can also be hidden as a snapshot, which OnDisable shows again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;


namespace TalneRex.FX
{
    public partial class DeathMaterialSequencer : MonoBehaviour
    {
        /// <summary>
        /// Describes an effect attached to a bone; AdjustAttachedEffect reads its name and fades
        /// the material colors of its renderers array.
        /// </summary>
        [Serializable]
        public class AttachedEffect
        {
            public Transform spawnObj;
            public string name;
            public Transform parentBone;
            public Vector3 localPosition;
            public Vector3 localEulerAngles;
            public Vector3 localScale;
            
            public MaterialAnimation materialAnimation;

            [HideInInspector]
            public Transform spawnedTransform;

            [HideInInspector]
            public Renderer[] renderers;
        }

        [Serializable]
        public class MaterialAnimation
        {
            public string shaderColorProperty;

            public Color offColor;
            public Color fullColor;
        }

        public static Material[] _tempOneMaterial = new Material[1];

        /// <summary>
        /// Holds each material that once matched the "bottomPanel" color, so it keeps fading on
        /// later calls even after its color has moved away from that value.
        /// </summary>
        private readonly HashSet<Material> _fadingEffectMaterials = new HashSet<Material>();

        [Header("Where to Apply Death Material, choose one.")]
        public SkinSwapper skinSwapper;
        /// <summary>
        /// When this array has entries, Awake uses it as given; when it is null or empty, every
        /// child renderer, inactive ones included, is used instead.
        /// </summary>
        public Renderer[] renderers;

        [Header("Root")]
        [Tooltip("The root of the character")] public Transform root;

        [Header("The Material")]
        public Material deathMaterial;

        public Material stoneMaterial;
        public Material liquidMaterial;
        public Color startTattooColor;
        public Color startBodyColor;

        [Header("NeoFur")]
        public AttachedEffect[] attachedEffects;

        /// <summary>
        /// Case-sensitive substring test: a renderer named "Body_Hair" is skipped if any entry is
        /// "Hair". The caller checks the array for null first.
        /// </summary>
        public bool IsIgnore(string name)
        {
            for (int i = 0; i < ignoreRendererByName.Length; ++i)
            {
                if (name.Contains(ignoreRendererByName[i]))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Awake adds to _renderers, _materials and _originalMaterials together, so entry i of each
        /// belongs to the same renderer. A renderer's _materials list stays empty until Apply fills
        /// it.
        /// </summary>
        public List<Renderer> _renderers = new List<Renderer>();
        public List<List<Material>> _materials = new List<List<Material>>();
        public bool _applied;
        public NeoFurUnityPlugin.NeoFurAsset[] _neoFurs;
        /// <summary>
        /// Holds the shell counts read in Awake, index-matched with _neoFurs, and is the start
        /// value of the lerp in AdjustNeoFurShellCount.
        /// </summary>
        public int[] _neoFurStartShellCounts;
        public Renderer[] _childRenderers;
        public UnityEngine.UI.Image[] _childImages;

        public string[] ignoreRendererByName;
        public List<Material[]> _originalMaterials = new List<Material[]>();

        public void Awake()
        {
            // Null renderers and ignored names are dropped here, so later loops only need the
            // Unity null check for renderers destroyed after Awake.
            Renderer[] source = renderers != null && renderers.Length > 0 ? renderers : GetComponentsInChildren<Renderer>(true);
            foreach (Renderer tempRenderer in source)
            {
                if (tempRenderer == null || (ignoreRendererByName != null && IsIgnore(tempRenderer.name)))
                    continue;
                _renderers.Add(tempRenderer);
                _materials.Add(new List<Material>());
                _originalMaterials.Add(tempRenderer.sharedMaterials);
            }

            _neoFurs = GetComponentsInChildren<NeoFurUnityPlugin.NeoFurAsset>(true);
            _neoFurStartShellCounts = new int[_neoFurs.Length];
            for (int i = 0; i < _neoFurs.Length; ++i)
                _neoFurStartShellCounts[i] = _neoFurs[i].shellNum;
        }

        // Follows the death state's time: the death materials go on once, when it starts.
        public void TimeSync(float inNormalizedTime)
        {
            // While _applied is set, later calls do nothing; ResetMaterials clears it.
            if (!_applied)
            {
                _applied = true;
                Apply();
            }
        }

        public void TattooFadeAway(float t)
        {
            // Writes to the shared material, so every renderer using it fades together.
            if (skinSwapper != null && skinSwapper.sharedMaterial != null)
                skinSwapper.sharedMaterial.SetFloat("_Fade", t);
        }

        public void BodyFadeAway(float t)
        {
            // Only renderers whose current material uses the stone shader fade. Reading material
            // gives the renderer its own instance, so other objects sharing the stone material are
            // not changed.
            for (int i = 0; i < _renderers.Count; ++i)
                if (_renderers[i] && _renderers[i].material.shader == stoneMaterial.shader)
                    _renderers[i].material.SetFloat("_Fade", t);
        }

        // Puts back the materials the renderers had before the death materials went on.
        public void ResetMaterials()
        {
            // The indexes match because _originalMaterials was filled in the same loop as
            // _renderers.
            for (int i = 0; i < _renderers.Count; ++i)
                if (_renderers[i])
                    _renderers[i].sharedMaterials = _originalMaterials[i];
            _applied = false;
        }
        
        public void Apply()
        {
            for (int i = 0; i < _renderers.Count; ++i)
            {
                Renderer tempRenderer = _renderers[i];
                if (tempRenderer)
                {
                    // Captures the renderer's materials before the swap into this index's list,
                    // which HideNonGlowMaterials works on later.
                    tempRenderer.GetMaterials(_materials[i]);
                    if (tempRenderer.GetType() == typeof(UnityEngine.UI.Image) ||
                        tempRenderer.GetType() == typeof(UnityEngine.UI.RawImage))
                    {
                        tempRenderer.material = stoneMaterial;
                    }
                    else if (tempRenderer.GetType() == typeof(ParticleSystemRenderer))
                    {
                        // Particle renderers are not swapped: their live particles are cleared and
                        // the object is switched off.
                        tempRenderer.GetComponent<ParticleSystem>().Clear();
                        tempRenderer.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Renderers tagged "Player" get the death material; every other renderer
                        // gets the stone one.
                        if (tempRenderer.CompareTag("Player"))
                        {
                            // Clears any per-renderer property block, whose values would otherwise
                            // override the new material's properties. This expects a
                            // SkinnedMeshRenderer on the same object.
                            tempRenderer.GetComponent<SkinnedMeshRenderer>().SetPropertyBlock(null);
                            tempRenderer.material = deathMaterial;
                        }
                        else
                        {
                            tempRenderer.material = stoneMaterial;
                        }
                    }
                }
            }
        }

        public void AdjustTattooGlow(float multiplier)
        {
            // Writes to shared materials, so the change reaches every renderer that uses them.
            skinSwapper.sharedMaterial.SetFloat("_Glow", multiplier);
            
            // The second material follows the multiplier only when alwaysOn is set: multiplier 0.5
            // gives 0.216. Otherwise it stays at 0.432 whatever the multiplier.
            if (skinSwapper.alwaysOn)
                skinSwapper.sharedMaterial2.SetFloat("_Glow", 0.432f * multiplier);
            else
                skinSwapper.sharedMaterial2.SetFloat("_Glow", 0.432f);
        }

        public void AdjustBodyGlow(float multiplier)
        {
            // Sets a floor of 0.072: multiplier 1 gives 0.72 and 0.5 gives 0.36, while any
            // multiplier below 0.1, such as 0.05 (0.036), gives 0.072.
            float glow = Mathf.Max(0.072f, 0.72f * multiplier);
            
            for (int i = 0; i < _renderers.Count; ++i)
            {
                Renderer tempRenderer = _renderers[i];
                if (tempRenderer)
                {
                    if (tempRenderer.material.shader == stoneMaterial.shader)
                    {
                        tempRenderer.material.SetFloat("_Glow", glow);
                    }
                }
            }
        }

        public bool HasNeoFur
        {
            get
            {
                if (_neoFurs.Length > 0)
                    return true;

                return false;
            }
        }
        
        public void AdjustNeoFurShellCount(float inTime)
        {
            if (_neoFurs.Length > 0)
            {
                for (int i = 0; i < _neoFurs.Length; ++i)
                {
                    // Mathf.Lerp clamps inTime to 0..1. A start count of 16 gives 8 at 0.5,
                    // round(4.8) = 5 at 0.7, and 0 at 1 or beyond.
                    _neoFurs[i].shellNum = Mathf.RoundToInt(Mathf.Lerp(_neoFurStartShellCounts[i], 0, inTime));
                }
            }
        }

        public void AdjustAttachedEffect(int effectIndex, float t)
        {
            // effectIndex must be valid for attachedEffects, and that effect's renderers array
            // must be filled.
            for (int i = 0; i < attachedEffects[effectIndex].renderers.Length; ++i)
            {
                for (int j = 0; j < attachedEffects[effectIndex].renderers[i].sharedMaterials.Length; ++j)
                {
                    Material m = attachedEffects[effectIndex].renderers[i].materials[j];
                    
                    // A material starts fading only when all four channels are within 0.001 of the
                    // "bottomPanel" color. Once it is in the set it passes this test on every
                    // later call, so t keeps moving it toward transparent black; at t 0.5 each
                    // channel is half the panel value.
                    if (_fadingEffectMaterials.Contains(m) ||
                        Math.Abs(AssetManager.GetColor("bottomPanel").r - m.color.r) < 0.001f &&
                        Math.Abs(AssetManager.GetColor("bottomPanel").g - m.color.g) < 0.001f &&
                        Math.Abs(AssetManager.GetColor("bottomPanel").b - m.color.b) < 0.001f &&
                        Math.Abs(AssetManager.GetColor("bottomPanel").a - m.color.a) < 0.001f)
                    {
                        _fadingEffectMaterials.Add(m);
                        m.color = Color.Lerp(AssetManager.GetColor("bottomPanel"), new Color(0, 0, 0, 0), t);
                    }
                }
            }
        }

        public int AdjustAttachedEffect(string effectName, float t)
        {
            for (int i = 0; i < attachedEffects.Length; ++i)
            {
                // Uses the first effect whose name matches exactly and returns its index, or -1
                // after a warning.
                if (attachedEffects[i].name.Equals(effectName))
                {
                    AdjustAttachedEffect(i, t);

                    return i;
                }
            }
            
            Debug.LogWarning("can not find effect name ".AddField(effectName).AddField(" on ").AddField(name));
            
            return -1;
        }

        public void HideNonGlowMaterials()
        {
            // Works on the lists captured by Apply, so nothing happens before Apply has run.
            // Materials whose shader name contains "glow" or "Glow" keep their color; all others
            // get _Color set to clear.
            for (int i = 0; i < _materials.Count; ++i)
            {
                for (int j = 0; j < _materials[i].Count; ++j)
                {
                    if (_materials[i][j].shader.name.Contains("glow") == false &&
                        _materials[i][j].shader.name.Contains("Glow") == false)
                    {
                        _materials[i][j].SetColor("_Color", Color.clear);
                    }
                }
            }
        }

        public void DisableChildRenderers()
        {
            // Only components on active objects are gathered, so anything inactive at this moment
            // is not switched on later by EnableChildRenderers.
            _childRenderers = GetComponentsInChildren<Renderer>(false);
            _childImages = GetComponentsInChildren<UnityEngine.UI.Image>(false);
            
            for (int i = 0; i < _childRenderers.Length; ++i)
            {
                _childRenderers[i].enabled = false;
            }
            
            for (int i = 0; i < _childImages.Length; ++i)
            {
                _childImages[i].enabled = false;
            }
        }

        public void EnableChildRenderers()
        {
            // Re-enables exactly the snapshot taken by the last DisableChildRenderers, which must
            // have run first to fill the arrays.
            for (int i = 0; i < _childRenderers.Length; ++i)
            {
                _childRenderers[i].enabled = true;
            }
            
            for (int i = 0; i < _childImages.Length; ++i)
            {
                _childImages[i].enabled = true;
            }
        }

        public void OnDisable()
        {
            // Shows the hidden children again when this component is disabled, so they do not stay
            // hidden.
            EnableChildRenderers();
        }

        public void Reset()
        {
            // Reset is Unity's editor callback for adding or resetting the component; it fills
            // defaults from Resources.
            root = transform;
            deathMaterial = Resources.Load<Material>("Death_Material");
            stoneMaterial = Resources.Load<Material>("MatStone");

            // Falls back through two other names when no "MatStone" material is found.
            if (!stoneMaterial)
            {
                stoneMaterial = Resources.Load<Material>("MatStone_Beach");
            }
            
            if (!stoneMaterial)
            {
                stoneMaterial = Resources.Load<Material>("MatStone_2");
            }
        }
    }
}
