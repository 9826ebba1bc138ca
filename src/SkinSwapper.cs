/*
 * Holds a chosen Skin and forwards skin operations to it. Awake copies the inspector's skin into
 * _skin, and every later call, including AppliedSkin, works on that copy. ApplySkin hands the skin
 * this object's transform, the retarget root and the source mesh's transform. HideSkin and
 * ShowSkin toggle the skin's GameObject, and the cloth methods call straight through.
 */
using TalneRex.Data;
using UnityEngine;

public class SkinSwapper : MonoBehaviour
{
    [Tooltip("The original skinned mesh. We will turn this off once the new skin is apply")]
    public SkinnedMeshRenderer sourceSkinnedMesh;
    [Tooltip("The root transform/bone hierarchy we want to retarget from")]
    public Transform retargetRoot;
    [InspectorButton("Apply Skin", nameof(ApplySkin), 100f)]
    public Skin skin;
    [Tooltip("The skin's tattoo material, whose glow the death sequence drives")]
    public Material sharedMaterial;
    [Tooltip("The skin's second glowing material")]
    public Material sharedMaterial2;
    [Tooltip("The second material glows with the first instead of staying at its base glow")]
    public bool alwaysOn;

    public const string sourceSkinnedMeshName = "SourceSkinnedMeshRenderer";

    public Skin _skin;
    public Skin AppliedSkin
    {
        get { return _skin; }
    }

    public void Awake()
    {
        this._skin = this.skin;
    }

    /// <summary>
    /// Returns false without applying when no skin was captured in Awake. Otherwise the skin
    /// retargets from retargetRoot onto this object, using the source mesh's transform.
    /// </summary>
    public virtual bool ApplySkin()
    {
        if (this._skin == null)
        {
            return false;
        }

        this._skin.ApplySkin(this.transform, this.retargetRoot, this.sourceSkinnedMesh.transform);
        return true;
    }

    public void HideSkin()
    {
        this._skin.gameObject.SetActive(false);
    }

    public void ShowSkin()
    {
        this._skin.gameObject.SetActive(true);
    }

    public void EnableCloth(bool inEnable)
    {
        this._skin.EnableCloth(inEnable);
    }

    public void ClearClothTransformMotion()
    {
        this._skin.ClearClothTransformMotion();
    }
}
