/*
 * Marks an object as something that deforms snow. It registers with SnowDepthCamera while enabled
 * and exposes the data that camera reads: position, footprint size, and whether the object is
 * close enough to render. On enable it creates a detached helper transform once and records its
 * position and rotation from this object; ForceNeedRender records them again with the rotation
 * zeroed. Renderers are looked up on the same object in Awake, and either may be null.
 */
using UnityEngine;

public class SnowDepthActor : MonoBehaviour
{
    // This script is attached to an object that interacts with the snow.
    [Tooltip("if set to true distance will not be checked for this actor, false will only render when close to the player.")]
    public bool alwaysRender;
    [Tooltip("The scale we apply when we render the snow depth.")]
    public Vector3 scale;
    [Tooltip("This actor width(x) and length(z) in meter.")]
    public float m_SnowCameraSize;
    [Tooltip("The snow depth texture for this actor, bigger means more resolution")]
    public int m_SnowDepthTextureSize;
    public SkinnedMeshRenderer m_skinRenderer;
    public MeshRenderer m_meshRenderer;
    public Transform _cacheForm;
    public Vector3 _recordPosition;
    public Vector3 _recordRotation;

    public SkinnedMeshRenderer SkinRenderer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return m_skinRenderer;
        }
    }
    public MeshRenderer MeshRenderer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return m_meshRenderer;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        m_skinRenderer = GetComponent<SkinnedMeshRenderer>();
        m_meshRenderer = GetComponent<MeshRenderer>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetSnowPositionAndDepth(out float outDepth)
    {
        // The depth returned is the footprint size m_SnowCameraSize, not a measured depth.
        outDepth = m_SnowCameraSize;
        return this.transform.position;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool NeedRenderSnowDepth(Vector3 inPlayerPosition, float inDistanceSqrCheck)
    {
        // The distance limit is compared squared, which avoids a square root. With
        // inDistanceSqrCheck 100, an actor 8 m away gives 64 < 100 and renders. One 11 m away
        // gives 121 and does not render unless alwaysRender is set.
        if (alwaysRender || (this.transform.position - inPlayerPosition).sqrMagnitude < inDistanceSqrCheck)
        {
            return true;
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ForceNeedRender()
    {
        // Aligns the helper with this object's position but clears its rotation, then stores both
        // values in the record fields.
        _cacheForm.position = transform.position;
        _cacheForm.eulerAngles = Vector3.zero;
        _recordPosition = _cacheForm.position;
        _recordRotation = _cacheForm.eulerAngles;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        SnowDepthCamera.RegisterSnowDepthActor(this);

        // The helper is a new scene object created on the first enable only; later enables reuse
        // it.
        if (_cacheForm == null)
        {
            _cacheForm = new GameObject().transform;
        }

        _cacheForm.position = transform.position;
        _cacheForm.eulerAngles = transform.eulerAngles;
        // Scale is reset to one so the helper carries only position and rotation.
        _cacheForm.localScale = Vector3.one;
        _recordPosition = _cacheForm.position;
        _recordRotation = _cacheForm.eulerAngles;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        SnowDepthCamera.UnregisterSnowDepthActor(this);
    }
}
