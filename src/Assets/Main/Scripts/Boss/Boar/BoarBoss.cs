using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Boss whose SetAggro, Update and LateUpdate add no behaviour of their own.
/// </summary>
public class BoarBoss : Boss
{
    [Header("BoarBoss Class Variables")]
    public Item helm;
    [Header("Ice Fall From Ceiling")]
    public bool inCircleCharge;
    public Vector2 randomWait;
    [Tooltip("Use the players velocity in the x and z directions to lead where the ice will fall.")]
    public bool leadPlayer;
    [Tooltip("Lead amount, 0 will drop where the player is, 2 is twice the velcity of the player in front.")]
    [Range(0, 2)]
    public float leadAmount;
    public float _randomWaitTime;
    public PoolNames.PoolManagerObj spawnObject; //Ice shard that will fall
    public float sphereCheckRadiusForStart = 5f; //Sphere used to check if ceiling shard location is free
    public float randomRadiusFromPlayer = 10f; //How far from player will we check for a Ceiling shard to fall
    public float startHeightFromPlayer = 20f; //How high is the start position from the player
    public float setAggroWaitTime;
    public Vector3 arenaCenter;
    public float arenaRadius;
    public float _curSetAggroWaitTime;
    public float _curRandomWait;
    public Player _player;


    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();

    }
    
    public override void OnDisable()
    {
        base.OnDisable();

        // Cancels FxEvent coroutines started by Dead or OnChangeDamageState.
        StopAllCoroutines();
    }


    /// <summary>
    /// Aggro from a source has no effect on this boss.
    /// </summary>
    public override void SetAggro(Vector3 inSource)
    {


    }

    public void Dead()
    {
        StartCoroutine(FxEvent("Dead", null));



    }

    public void OnChangeDamageState()
    {
        StartCoroutine(FxEvent("StartDamageVFX", null));

    }

    public override void Update()
    {
        base.Update();
    }

    public void LateUpdate()
    {

    }

}
