using UnityEngine;
using System.Runtime.CompilerServices;

public class StickyBomb : MonoBehaviour
{
    [Tooltip("How long after sticking to the surface does this explode")]
    public float lifetime;

    public PoolNames.MasterAudioSound onEnableSound;
    public ParticleSystem onEnableParticleSystem;
    public ParticleSystem glowParticleSystem;

    public Light glowLight;
    public AnimationCurve lightPulseBeforeBurst;

    public float warningSoundTime;
    public PoolNames.MasterAudioSound warningSound;

    [Header("Explosions")]
    public PoolNames.PoolManagerObj explosion;

    [Header("Pullswitch Reveal")]
    public float pullswitchRevealRange;

    public bool _warningSoundPlayed;

    public float _lightStartIntensity;

    public float _currentLifeTime;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Explode()
    {
        GameMode_RaceToDeath.RPCBank.HandleMolotovCocktailExplode(transform.position, transform.rotation, StickyBombPoolHelper._attacker, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}
