/*
 * Gathers shared constants, precomputed trigonometric values, reusable buffer lists, recycle lists
 * and small settings types for other code to use, plus two static helpers. Every static field is
 * one instance shared by all callers, so code that fills one of the shared lists sees whatever the
 * previous user left in it. FindRaycastPosition casts from a camera toward a point and reports the
 * first hit on the given layers. GetTargetCharacter hands back the player's animator. LineOfSight
 * bundles inspector-tuned options for sight checks, with LineOfSightAccuracy selecting a precision
 * level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalneRex;
using TalneRex.Data;
using TalneRex.Streaming;
using TalneRex.Utility;
using TPCamera;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

public class MUtility
{
    public const int NonAllocColliderSize = 1024;

    public const int NonAllocRaycastHits = 1024;

    public const float FloatError = 0.0001f;

    /// <summary>
    /// Computed once when the class is initialised, so callers skip repeated trig calls; Cos5 is
    /// about 0.9962, Cos20 about 0.9397, Cos45 about 0.7071, Tan60 about 1.732 and Sin60 about
    /// 0.866.
    /// </summary>
    public static readonly float Cos5 = Mathf.Cos(Mathf.Deg2Rad * 5f);

    public static readonly float Cos20 = Mathf.Cos(Mathf.Deg2Rad * 20f);

    public static readonly float Cos45 = Mathf.Cos(Mathf.Deg2Rad * 45f);

    public static readonly float Tan60 = Mathf.Tan(Mathf.Deg2Rad * 60f);

    public static readonly float Sin60 = Mathf.Sin(Mathf.Deg2Rad * 60f);

    /// <summary>
    /// Array.Empty returns one cached zero-length array, so handing this out allocates nothing.
    /// </summary>
    public static readonly string[] emptyStringArray = Array.Empty<string>();

    public static Vector3Comparer vector3Comparer = new Vector3Comparer();

    /// <summary>
    /// Public, mutable and static: any caller may clear or add to these lists, and the contents
    /// persist between calls.
    /// </summary>
    public static List<StaticRecord> _tempRecord = new List<StaticRecord>();

    public static List<Collider[]> _nonAllocColliders = new List<Collider[]>();

    public static List<RaycastHit[]> _nonAllocRaycastHits = new List<RaycastHit[]>();

    /// <summary>
    /// Readonly fixes only the reference; the recycle list itself stays shared, mutable state.
    /// </summary>
    public static readonly RecycleList<DynamicResource> recycleDynamicResourceList = new RecycleList<DynamicResource>();

    public static readonly RecycleList<ThirdPersonCameraController> recycleTPCameraControllerList = new RecycleList<ThirdPersonCameraController>();

    public static readonly RecycleList<Toggle> recycleToggleList = new RecycleList<Toggle>();

    public static readonly RecycleList<Material> recycleMaterialList = new RecycleList<Material>();

    public static readonly RecycleList<List<Material>> recycleMaterialDoubleList = new RecycleList<List<Material>>();

    public static readonly RecycleList<Renderer> recycleRendererList = new RecycleList<Renderer>();

    public static readonly RecycleList<Selectable> recycleSelectableList = new RecycleList<Selectable>();

    public static readonly RecycleList<ParticleSystem> recycleParticleSystemList = new RecycleList<ParticleSystem>();

    public static readonly RecycleList<PuzzleDamageableObjectMagnet> recyclePuzzleDamageableObjectMagnetList = new RecycleList<PuzzleDamageableObjectMagnet>();

    public static readonly RecycleList<float> recycleFloatList = new RecycleList<float>();

    public static readonly RecycleList<string> recycleStringList = new RecycleList<string>();

    public static readonly RecycleList<IGenericDelegate> recycleGenericDelegateList = new RecycleList<IGenericDelegate>();

    public static readonly RecycleDictionary<Camera, int> recycleCameraIntDictionary = new RecycleDictionary<Camera, int>();

    /// <summary>
    /// Not readonly and never set here, so it reads 0 until some other code assigns it.
    /// </summary>
    public static float minDepthForSnow;

    /// <summary>
    /// As a const its value is copied into every caller at compile time, so changing it means
    /// rebuilding those callers.
    /// </summary>
    public const float deepWater = 0.6f;

    /// <summary>
    /// Null until some other code assigns an array.
    /// </summary>
    public static RaycastHit[] _tempLOSHits;

    public const string woodID = "ID_Wood01";

    public const string clubID = "ID_Club01";

    public const string arrowID = "ID_Arrow01";

    [Serializable]
    public class LineOfSight
    {
        [Tooltip("We want to check line of sight or not")]
        [Header("Line Of Sight")]
        public bool requireLineOfSight;

        [Tooltip("The sight start point, could be the eyes of a monster, etc. If null should be set to current transform")]
        public Transform sightStart;

        [Tooltip("SightStart is normally used to determine the distance, this transform can be assigned to check distance from if desired.")]
        public Transform distanceStartOverride;

        [Tooltip("The Collider of the object we want to check if we can see. Most likely will be handled by the trigger and can be left null.")]
        public Collider targetCollider;

        [Tooltip("If the distance is less than this POV will return false")]
        public float autoFalseDistance;

        [Tooltip("If the distance is less than this value, then the POV will be ignored")]
        public float ignorePOVDistance;

        [Tooltip("If the distance is less than this value, then the Collision between sightStart and targetCollider will be ignored")]
        public float ignoreCollisionDistance;

        [Tooltip("The layers to check to see if the targetCollider is occluded. You don't need to include the layer the targetCollider is on.")]
        public LayerMask hitLayers;

        [Tooltip("Ignore these colliders when doing raycasting.")]
        public Collider[] ignoreColliders;

        [Tooltip("Ignore these tags when doing raycasting.")]
        public string[] ignoreTags;

        [Tooltip("The width of the POV, 180 = ignore POV width.")]
        [Range(0, 180)]
        public float povWidth;

        [Tooltip("The height of the POV, 180 = ignore POV height.")]
        [Range(0, 180)]
        public float povHeight;

        [Tooltip("Higher accuracy = more raycasts and more precise.")]
        public LineOfSightAccuracy accuracy;

        [Tooltip("Checks to see if the sight start is inside of any collision that would prevent it from seeing. Doubles the raycast count.")]
        public bool checkReverseDirection;

        [Tooltip("When raycasting to the bounds extents, offsets in or out from extents. A number larger than 0 will expand where the bounds can be seen.")]
        public float offsetFromBounds;
    }

    public enum TargetTransformType
    {
        ObjectField,
        Player,
        PlayerHead,
        PlayerHips,
        PlayerRightHand,
        PlayerLeftHand,
        PlayerRightFoot,
        PlayerLeftFoot,
        SceneReference,
        SecondarySceneReference,
        Animator,
        Transform
    }

    // Where the view from the camera to a position first meets the layers; the position itself when nothing is hit.
    public static bool FindRaycastPosition(Camera inCamera, Vector3 inPosition, LayerMask inLayers, out Vector3 outPosition)
    {
        // Set before any return so callers get inPosition back on both failure paths.
        outPosition = inPosition;
        // A missing camera gives false with outPosition left at inPosition.
        if (inCamera == null)
            return false;
        // Kept unnormalised so its magnitude limits the ray to end exactly at the target. For
        // example, a camera at (0,0,0) and a target at (0,0,10) give a 10-unit ray; a hit at
        // (0,0,4) yields outPosition (0,0,4) and true, while a clear path yields false and
        // (0,0,10).
        Vector3 direction = inPosition - inCamera.transform.position;
        RaycastHit hit;
        if (!Physics.Raycast(inCamera.transform.position, direction.normalized, out hit, direction.magnitude, inLayers))
            return false;
        outPosition = hit.point;
        return true;
    }

    // The animator of the character a target type names: the player's for every player target.
    public static Animator GetTargetCharacter(TargetTransformType inType)
    {
        // Player.Instance is null-checked, so with no player present the method returns null
        // rather than throwing.
        Player player = Player.Instance;
        return player != null ? player.Animator : null;
    }

    public enum LineOfSightAccuracy
    {
        One,
        Three,
        Five,
        Seven
    }

    public class TotalAreaObject
    {
        public SphereCollider[] spheres;

        public BoxCollider[] boxes;

        public float[] areas;

        public float totalArea;
    }
}
