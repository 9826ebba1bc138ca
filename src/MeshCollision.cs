/*
 * Marks a mesh's surface with climbing, damage, trigger and camera areas, and answers per-triangle
 * queries from either a painted CollisionArea or whole-object flags set in the inspector. Awake
 * makes sure a collider exists, building a convex MeshCollider from the mesh filter or skinned
 * mesh when none is present. The static PlayerEnterTriangleIndex is called as the player moves
 * across meshes. It attaches an AreaTriggerPlayer to the entered mesh when needed, hands it the
 * triangle and then fires its triggers, while OnDisable tells that component to end its current
 * area frame.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MeshCollision : MonoBehaviour
{
    [Tooltip("The collision area data. If this is not assign, then the whole collision will use wholeReserveArea, wholeTriggerArea and wholeCameraArea.")]
    public CollisionArea collisionArea;
    [EnumFlag]
    public CollisionArea.ReserveArea wholeReserveArea;
    [Tooltip("Allow the whole reserve area to override anything that is painted in the collision area.")]
    public bool wholeReserveAreaOverrideCollisionArea;
    [EnumFlag]
    public CollisionArea.TriggerArea wholeTriggerArea;
    [Tooltip("Allow the whole trigger area to override anything that is painted in the collision area.")]
    public bool wholeTriggerAreaOverrideCollisionArea;
    [EnumFlag]
    public CollisionArea.CameraArea wholeCameraArea;
    [Tooltip("Allow the whole camsera area to override anything that is painted in the collision area.")]
    public bool wholeCameraAreaOverrideCollisionArea;
    [Tooltip("This will disable the damage area that is painted on this collision.")]
    public bool overridePaintedDamageArea;
    [Tooltip("The Player Controller uses this value to know how much to slide based on wind drag for this boss.")]
    public float windDragMultiplier;
    [Tooltip("When the player is in air near this mesh, scale how fast the player can move in air.")]
    public float inAirMoveSpeedMultiplier;

    /// <summary>
    /// Added by PlayerEnterTriangleIndex when the player enters a triangle of this mesh and no
    /// component is set yet. OnDisable checks it for null.
    /// </summary>
    public AreaTriggerPlayer _areaTriggerPlayer;
    public Collider _collider;
    [Tooltip("The triangle an effector cast last found on this mesh, -1 for none")]
    public int _triangleIndex = -1;
    // The last hit this mesh's areas dealt the player (see Actor.SetHitInfo); detail12 carries the cold it adds this frame.
    public struct AreaHitInfo
    {
        public Vector3 hitPoint;
        public string areaName, detail, source;
        public int attackerID, damageType;
        public float damage, detail12;
        public bool environment, highlight;
    }
    public AreaHitInfo hitInfo;
    [Tooltip("Highlight the area when it hurts the player")]
    public bool highlight;
    /// <summary>
    /// Write-only property; PlayerEnterTriangleIndex assigns the component it adds through it.
    /// </summary>
    public AreaTriggerPlayer AreaTriggerPlayer { [MethodImpl(MethodImplOptions.NoInlining)] set => _areaTriggerPlayer = value; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Awake()
    {
        #region Check Collider Validation

        // A collider is built only when none exists. A MeshFilter is preferred over a
        // SkinnedMeshRenderer, and with neither present nothing is added and _collider stays null.
        if (!GetComponent<Collider>())
        {
            if (GetComponent<MeshFilter>())
            {
                var meshCollider = gameObject.AddComponent<MeshCollider>();
                meshCollider.sharedMesh = GetComponent<MeshFilter>().sharedMesh;
                meshCollider.convex = true;
            }
            else if (GetComponent<SkinnedMeshRenderer>())
            {
                var meshCollider = gameObject.AddComponent<MeshCollider>();
                meshCollider.sharedMesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
                meshCollider.convex = true;
            }
        }

        if (GetComponent<MeshCollider>())
        {
            // Replaces the whole cooking flag set with vertex welding alone, for both generated
            // and pre-existing mesh colliders.
            GetComponent<MeshCollider>().cookingOptions = MeshColliderCookingOptions.WeldColocatedVertices;
        }

        // Cached after the additions above so it picks up a collider created in this method.
        _collider = GetComponent<Collider>();

        #endregion
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void OnDisable()
    {
        // Ends the player's area frame on this mesh so the trigger component no longer treats the
        // player as inside once the object is disabled.
        if (_areaTriggerPlayer != null)
        {
            _areaTriggerPlayer.ExitCurrentMeshCollisionAreaFrame();
        }
    }

    // The deforming collision this mesh belongs to.
    public T GetDeformingObject<T>() where T : MeshCollision
    {
        return GetComponentInParent<T>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsClimbArea(int inTriangleIndex)
    {
        // The whole-object ClimbingWall flag wins outright. Otherwise a triangle is climbable when
        // the painted area has non-null ClimbingWall details for it.
        return wholeReserveArea.HasFlag(CollisionArea.ReserveArea.ClimbingWall)
                || (collisionArea != null && !collisionArea.IsNullDetails(inTriangleIndex, CollisionArea.ReserveArea.ClimbingWall));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsDamageArea(int inTriangleIndex)
    {
        // Only painted data counts here, with no whole-object fallback. The reserve details must
        // equal DamageArea exactly, and overridePaintedDamageArea turns every triangle off.
        return !overridePaintedDamageArea && collisionArea != null && collisionArea.GetReserveAreaDetails(inTriangleIndex) == CollisionArea.ReserveArea.DamageArea;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsTriggerArea(int inTriangleIndex, int inTriggerIndex)
    {
        // The trigger index is a bit position, so index 2 tests mask 1 << 2 = 4. The whole-object
        // flag decides only when it is set to override or no painted area exists; otherwise it is
        // ignored.
        if (wholeTriggerArea.HasFlag((CollisionArea.TriggerArea)(1 << inTriggerIndex))
            && (wholeTriggerAreaOverrideCollisionArea || collisionArea == null))
        {
            return true;
        }

        // Painted path: the triangle needs non-null Trigger details whose flags contain the same
        // bit.
        return collisionArea != null
                && !collisionArea.IsNullDetails(inTriangleIndex, CollisionArea.ReserveArea.Trigger)
                && collisionArea.GetTriggerAreaDetails(inTriangleIndex).HasFlag((CollisionArea.TriggerArea)(1 << inTriggerIndex));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsCameraArea(int inTriangleIndex, int inCameraIndex)
    {
        // Follows the same rule as IsTriggerArea using camera flags: index 0 tests bit 1 and index
        // 3 tests bit 8.
        if (wholeCameraArea.HasFlag((CollisionArea.CameraArea)(1 << inCameraIndex))
            && (wholeCameraAreaOverrideCollisionArea || collisionArea == null))
        {
            return true;
        }

        return collisionArea != null
                && !collisionArea.IsNullDetails(inTriangleIndex, CollisionArea.ReserveArea.CameraArea)
                && collisionArea.GetCameraAreaDetails(inTriangleIndex).HasFlag((CollisionArea.CameraArea)(1 << inCameraIndex));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PlayerEnterTriangleIndex(MeshCollision inPrvMeshCollision, MeshCollision inNewMeshCollision, int inNewTriangleIndex, Player inPlayer, bool inHand)
    {
        // A negative triangle index means no triangle, so it is handled as leaving and only the
        // previous mesh is notified.
        if (inNewMeshCollision && inNewTriangleIndex >= 0)
        {
            if (inNewMeshCollision._areaTriggerPlayer == null)
            {
                inNewMeshCollision.AreaTriggerPlayer = inNewMeshCollision.gameObject.AddComponent<AreaTriggerPlayer>();
            }
            // Entering updates the component's state before e_TriggerAll so the triggers fire
            // against the new triangle. The previous mesh gets no exit call in this branch.
            inNewMeshCollision._areaTriggerPlayer.PlayerEnterTriangleIndex(inNewMeshCollision, inNewTriangleIndex, inPlayer, inHand);
            inNewMeshCollision._areaTriggerPlayer.e_TriggerAll(inPlayer);
        }
        else if (inPrvMeshCollision && inPrvMeshCollision._areaTriggerPlayer != null)
        {
            // Leaving uses the same order: the frame is closed first, then the triggers fire.
            inPrvMeshCollision._areaTriggerPlayer.ExitCurrentMeshCollisionAreaFrame();
            inPrvMeshCollision._areaTriggerPlayer.e_TriggerAll(inPlayer);
        }
    }
}
