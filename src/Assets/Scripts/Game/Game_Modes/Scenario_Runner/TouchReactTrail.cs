using UnityEngine;
using AwesomeTechnologies.TouchReact;
using System.Runtime.CompilerServices;

public class TouchReactTrail : MonoBehaviour
{
    [InspectorButton("Refresh", "Refresh", 200f, false)]
    [Tooltip("The size of the trail")]
    public float sphereRadius;
    public float startHeightOffset;
    public int spherePoolSize;
    [Tooltip("How fast the grass will rebound in meters/second")]
    public float trailReboundSpeed;
    [Tooltip("How long in seconds is the time between each new sphere.")]
    public float trailDensity;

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
        GameObject e = Prefabs.Get("frostdeath_trail_indicator");
        for (int i = 0; i < spherePoolSize; i++)
        {
            var g = RuntimeHelper.SpawnInactive(e) as GameObject;
            _trailSpheres[i] = g.transform;
            g.transform.localScale = Vector3.one * (sphereRadius * 2);
            _trailColliders[i] = BoltPool.Instantiate<TouchReactCollider>(PoolPrefabNames.TouchReactColliderSpring, Vector3.zero, Quaternion.identity);
            _trailColliders[i].transform.parent = g.transform;
            _trailColliders[i].transform.localPosition = Vector3.zero;
            _trailColliders[i].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            _trailColliders[i].transform.localScale = Vector3.one;
            _trailColliders[i].affectRange = sphereRadius;
            _trailColliders[i].useDrop = true;
            _trailColliders[i].autoStrengthRate = 0f;
            _trailColliders[i].reboundSpeed = trailReboundSpeed;

            g.gameObject.SetActive(false);
        }
        _setupFinished = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroySpheres()
    {
        for (int i = 0; i < spherePoolSize; i++)
        {
            _trailColliders[i].Recycle();
            _trailSpheres[i].gameObject.Recycle();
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
        BetterEventManager.Subscribe(SystemEvents.OnScenarioSceneLoad, OnSceneLoaded);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        BetterEventManager.Unsubscribe(SystemEvents.OnScenarioSceneLoad, OnSceneLoaded);

        if (_setupFinished)
        {
            DestroySpheres();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        BetterEventManager.Clear(SystemEvents.OnScenarioSceneLoad);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUpdate()
    {
    }
}
