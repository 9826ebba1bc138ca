/*
 * Keeps a pool of trail spheres. Each sphere is an instance of the "frostdeath_trail_indicator"
 * resource and has a TouchReactCollider child that bends grass within sphereRadius. Setup builds
 * the pool with every sphere inactive, and the inspector's Refresh button calls it. DestroySpheres
 * removes the pool. OnEnable subscribes to GameEvent<GameScene>.Raised, and OnDisable unsubscribes
 * and tears down the pool, but only once setup has finished.
 */
using UnityEngine;
using AwesomeTechnologies.TouchReact;
using System.Runtime.CompilerServices;
using TalneRex.Manager;

public class TouchReactTrail : MonoBehaviour
{
    [Tooltip("Lay the trail along the weapon's Z axis (slashes) rather than across it")]
    public bool enable_Z_Axis;
    [InspectorButton("Refresh", "Refresh", 200f, false)]
    [Tooltip("The size of the trail")]
    public float sphereRadius;
    public float startHeightOffset;
    public int spherePoolSize;
    [Tooltip("How fast the grass will rebound in meters/second")]
    public float trailReboundSpeed;
    [Tooltip("How long in seconds is the time between each new sphere.")]
    public float trailDensity;

    /// <summary>
    /// These are parallel arrays with the same index: _trailColliders[i] is parented under
    /// _trailSpheres[i], and after Setup both hold spherePoolSize entries.
    /// </summary>
    public Transform[] _trailSpheres;
    public TouchReactCollider[] _trailColliders;

    public float _curSpawnTime;

    public int _curIndex;

    public bool _setupFinished;

    public int _curSetupIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Refresh()
    {
        this.Setup();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup()
    {
        _trailSpheres = new Transform[spherePoolSize];
        _trailColliders = new TouchReactCollider[spherePoolSize];
        GameObject e = Resources.Load<GameObject>("frostdeath_trail_indicator");
        for (int i = 0; i < spherePoolSize; i++)
        {
            var g = Instantiate(e);
            _trailSpheres[i] = g.transform;
            // The scale is twice the radius, so a sphereRadius of 0.5 gives a localScale of
            // (1,1,1) on the instance.
            g.transform.localScale = Vector3.one * (sphereRadius * 2);
            _trailColliders[i] = new GameObject("TouchReactColliderSpring").AddComponent<TouchReactCollider>();
            // Parenting makes the collider follow its sphere. Zero local position and rotation
            // centre it on the sphere, and a local scale of one makes it take on the sphere's
            // scale.
            _trailColliders[i].transform.parent = g.transform;
            _trailColliders[i].transform.localPosition = Vector3.zero;
            _trailColliders[i].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            _trailColliders[i].transform.localScale = Vector3.one;
            // The collider's reach uses the radius itself, not the doubled scale, so the grass
            // effect matches the sphere's radius.
            _trailColliders[i].affectRange = sphereRadius;
            _trailColliders[i].useDrop = true;
            _trailColliders[i].autoStrengthRate = 0f;
            _trailColliders[i].reboundSpeed = trailReboundSpeed;

            // Spheres start inactive, and their child colliders go inactive with them.
            g.gameObject.SetActive(false);
        }
        // OnDisable checks this flag, so it only destroys spheres that Setup actually built.
        _setupFinished = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroySpheres()
    {
        // The loop runs over spherePoolSize entries, which matches the array lengths Setup gave
        // while that size stays the same.
        for (int i = 0; i < spherePoolSize; i++)
        {
            Destroy(_trailColliders[i].gameObject);
            Destroy(_trailSpheres[i].gameObject);
        }
        _setupFinished = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSceneLoaded(GameScene inGameScene)
    {
        this.OnEnable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Removing the handler before adding it keeps at most one subscription, so repeated
        // OnEnable calls, including the one from OnSceneLoaded, don't stack handlers.
        GameEvent<GameScene>.Raised -= OnSceneLoaded;
        GameEvent<GameScene>.Raised += OnSceneLoaded;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        GameEvent<GameScene>.Raised -= OnSceneLoaded;

        // This skips teardown when Setup never ran, because the arrays would then be empty or
        // unset.
        if (_setupFinished)
        {
            DestroySpheres();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // The handler is unsubscribed again here in case the object is destroyed while it is
        // enabled.
        GameEvent<GameScene>.Raised -= OnSceneLoaded;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUpdate()
    {
    }
}
