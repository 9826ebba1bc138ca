using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerFogOverride : TriggerOnlyByPlayer
{
    [Header("Fog Amount")]
    public bool overrideFogAmount;
    public float fogStartClamp;
    public float fogEndClamp;

    [Header("Fog Color")]
    public bool overrideFogColor;
    public Color fogColor;

    [Header("Fog Sky Mask")]
    public bool overrideFogMask;
    [Range(0f, 1f)]
    public float fogMask;

    [Header("Fog Particle Layers")]
    public bool overrideFogParticleLayers;
    public bool useFogParticleLayers;
    public bool turnOffMediumFogRing;
    public bool _turnedOffMediumFogRing;

    [Header("Fade Time")]
    public float overrideTime;

    public AzureSky_Controller _skyControl;
    public WeatherManager _weatherManager;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }
}
