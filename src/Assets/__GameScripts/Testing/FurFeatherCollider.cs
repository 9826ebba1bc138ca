/*
 * Feeds the player's fur and feather shader the positions of its collision shapes. Start caches
 * the Player component and the shared material of the renderer above the current player object;
 * LateUpdate then writes sphere points B, C and D plus a fur capsule centre and height each frame
 * from this transform and the player's state. The Feather setter and UpdateFeatherMaterial set
 * point B from a feather root.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FurFeatherCollider : MonoBehaviour
{
    [Header("Fur Shader")]
    [Tooltip("What's the center of this collider for the fur shader, just like Capsule Collider center except the direction is always using y-Axis.")]
    public Vector3 furCenter;
    [Tooltip("The height we want for this collider for the fur shader")]
    public float furHeight;
    [Tooltip("What's the center of this collider for the fur shader when you climb")]
    public Vector3 furClimbCenter;
    [Tooltip("The height we want for this collider for the fur shader when you climb")]
    public float furClimbHeigh;
    [Tooltip("The radius we want for this collider for the fur shader")]
    public float furRadius;

    [Header("Feather Shader")]
    [Tooltip("What's the center of this collider for the feather shader, just like Capsule Collider center except the direction is always using y-Axis. -z is for us to pull up when we climb")]
    public Vector3 featherCenter;
    [Tooltip("The height we want for this collider for the feather shader")]
    public float featherHeight;
    [Tooltip("The radius we want for this collider for the feather shader")]
    public float featherRadius;

    public Material _material;
    public Player _player;
    public float _adjustFurHeight;
    public Vector3 _adjustFurCenter;
    public float _adjustFeatherZ;
    public bool _skinnedMesh;
    public Transform _featherRoot;
    public Transform Feather
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _featherRoot = value;
            UpdateFeatherMaterial();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        _player = GetComponent<Player>();
        if (_player != null)
        {
            // The blend factor mixes aiming, hip and carrying state: HandAimFactor 1,
            // HipHandFactor 0.5 and Carrying 0 give 0.5, halfway from furClimbCenter to furCenter;
            // Vector3.Lerp clamps it to 0–1.
            _adjustFurHeight = (_player.state.HandAimFactor * _player.state.HipHandFactor) + (_player.state.Carrying * 0.2f);
            _adjustFurCenter = Vector3.Lerp(furClimbCenter, furCenter, _adjustFurHeight);
            _adjustFeatherZ = _player.state.HandAimFactor;
        }

        Renderer playerMat = ExtensionMethods.GameTransform(PersistentUIManager.Instance.GetCurrentPlayerGameObject).GetComponentInParent<Renderer>();
        if (playerMat != null)
        {
            if (playerMat.GetType() == typeof(SkinnedMeshRenderer))
                _skinnedMesh = true;
            // Writes go to sharedMaterial, so every renderer using that material sees these
            // values.
            _material = playerMat.sharedMaterial;
            UpdateFeatherMaterial();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateFeatherMaterial()
    {
        if (_material != null && _featherRoot != null)
            _material.SetVector("_CollideSphere_B", _featherRoot.position + _featherRoot.up * featherHeight);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (_material == null)
            return;
        if (_player != null)
        {
            _adjustFurHeight = (_player.state.HandAimFactor * _player.state.HipHandFactor) + (_player.state.Carrying * 0.2f);
            _adjustFurCenter = Vector3.Lerp(furClimbCenter, furCenter, _adjustFurHeight);
            _adjustFeatherZ = _player.state.HandAimFactor;
        }
        // B follows the feather root only for skinned meshes, pulled back along the root's forward
        // by 0.3 per unit of HandAimFactor.
        if (_skinnedMesh && _featherRoot != null)
        {
            _material.SetVector("_CollideSphere_B", ExtensionMethods.GameTransform(gameObject).position - (_featherRoot.root.forward * _adjustFeatherZ * 0.3f) + _featherRoot.root.up * featherHeight);
        }
        _material.SetVector("_CollideSphere_C", ExtensionMethods.GameTransform(gameObject).position);
        // D mirrors B through C, that is 2C minus B: with C (0,1,0) and B (0,2,0), D is (0,0,0).
        _material.SetVector("_CollideSphere_D", ((Vector3)_material.GetVector("_CollideSphere_C")) - ((Vector3)_material.GetVector("_CollideSphere_B") - (Vector3)_material.GetVector("_CollideSphere_C")));
        // The centre drops one unit along this object's up, scaled by how upright it is: fully
        // upright gives the whole unit, lying on its side none.
        _material.SetVector("_FurCollideSphere_Center", Vector3.Lerp((ExtensionMethods.GameTransform(gameObject).position + _adjustFurCenter), (ExtensionMethods.GameTransform(gameObject).position + _adjustFurCenter) - ExtensionMethods.GameTransform(gameObject).up, Mathf.Abs(Vector3.Dot(ExtensionMethods.GameTransform(gameObject).up, Vector3.up))));
        // Height uses the same factor the other way round: 0 gives furHeight, 1 gives
        // furClimbHeigh, while a factor of 1 puts the centre at furCenter.
        _material.SetFloat("_FurCollideSphere_Height", Mathf.Lerp(furHeight, furClimbHeigh, _adjustFurHeight));

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // The shared material outlives this component, so the fur centre is zeroed to keep the
        // last position from lingering.
        if (_material != null)
            _material.SetVector("_FurCollideSphere_Center", Vector3.zero);


    }
}
