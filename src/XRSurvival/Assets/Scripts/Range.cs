/*
 * Bow weapon built on RangedWeapon. It holds inspector tuning for draw force, aim radius and sound
 * cues, and takes its typed RangeData from ResetData. On Awake it subscribes to inventory changes
 * and caches an animation audio component. The equip and unequip hooks toggle the nocked arrow's
 * visibility and the crosshair.
 */
using System;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using TalneRex;
using TalneRex.Data;
using TalneRex.Data.PublicEnum;
using PathologicalGames;
using TPCamera;
using UnityEngine;

public partial class Range : RangedWeapon
{
    public const float farDistancePoint = 80;
    /// <summary>
    /// The aimRadiusMin and aimRadiusMax sliders are bounded by this constant and maxAimRadius,
    /// giving a range of 0.01 to 0.3.
    /// </summary>
    public const float minAimRadius = 0.01f;
    public const float maxAimRadius = 0.3f;
    public const float minRandomAimCircle = 0.05f;
    public const float maxRandomAimCircle = 1f;
    public const float startAimDistanceFromCamera = 0.7f;
    public const float sphereAimPlaneRadius = 0.5f;

    [Header("Bow Settings")]
    public Transform arrowNockPoint;
    public float forceMin;
    public float forceMax;
    public float drawSpeedModifier;
    [Range(0, 1)] public float movementAimAdd;
    [Range(minAimRadius, maxAimRadius)] public float aimRadiusMin;
    [Range(minAimRadius, maxAimRadius)] public float aimRadiusMax;
    public PoolNames.MasterAudioSound loadSound;
    public PoolNames.MasterAudioSound undrawSound;
    public PoolNames.MasterAudioSound pullBackSound;
    public PoolNames.MasterAudioSound holdOverdrawSound;
    public PoolNames.MasterAudioSound fireSound;
    public bool performCritOnLastHit;

    public Animator m_Animator;
    public SRRange _sdRecord;
    public RangeData _data;

    public RangeData Data
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _data; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessStaticID()
    {
        _sceneRefID = Tools.GetUniqueID(GetType(), this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ResetData(ObjectData inData)
    {
        // The as cast gives null when inData is not a RangeData, so Data then returns null while
        // the base class still receives inData.
        _data = inData as RangeData;
        base.ResetData(inData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();

        GameManager.Data.Events.OnInventoryChange += OnInventoryChange;

        // The null-conditional leaves animAudio null when awakeObject is null, and passing true
        // lets the search include inactive children.
        animAudio = awakeObject?.GetComponentInChildren<OSA.AnimationAudioBehaviour>(true);

        nextPrimaryPlayTime = 0.8f;
        _focusPriority = 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEnterEquipped()
    {
        base.OnEnterEquipped();
        // The arrow is shown again only if one was nocked, since unequipping toggles its
        // visibility.
        if(_nocked)
        {
            Level.ShowArrow();
        }

        GameplayUIController.Instance.crosshairDisplayer.onAimDisableAnimation = true;

        // The crosshair is shown only when the player's predicted position falls within
        // PerceptionGoal's range.
        if(PerceptionGoal.IsPositionInRange(PlayerController.Instance.PredictPlayerPosition))
        {
            GameplayUIController.Instance.crosshairDisplayer.DisplayCrosshair(true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnExitEquipped()
    {
        base.OnExitEquipped();

        // This flips the arrow's visibility instead of forcing it hidden.
        Level.ToggleShowArrow();

        GameplayUIController.Instance.crosshairDisplayer.onAimDisableAnimation = false;
        GameplayUIController.Instance.crosshairDisplayer.DisplayCrosshair(false);
    }
}
