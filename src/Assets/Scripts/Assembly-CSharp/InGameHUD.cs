/*
 * Holds the inspector-set references, tuning values and runtime flags for a UIWindow-based in-game
 * HUD: stat icons, the stamina ring and its overlays, the crosshair, and pickup bubbles flying
 * into a bag. The class declares data only, with no methods. StatusIcon and PickupBubbleImageGroup
 * bundle the objects for one icon or one bubble, so each can be set as a single serialized block
 * and kept in fields or arrays.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TalneRex.Manager;
using TalneRex.UI;
using TalneRex.Utility;
using UnityEngine;
using UnityEngine.UI;

public partial class InGameHUD : UIWindow
{
    /// <summary>
    /// Serializable, so Unity shows and saves every StatusIcon field as a nested block in the
    /// inspector. It pairs UI Images and a Slider with Renderer and WheelMesh targets, each
    /// alongside a stored default colour.
    /// </summary>
    [Serializable]
    public class StatusIcon
    {
        public RectTransform baseRectTransform;

        public Slider slider;

        public Image mainImage;

        public Image fill;

        public Image fill2;

        public Image fill3;

        public Image background;

        public Image background2;

        public Color defaultFillColor;

        public Color defaultFillColor2;

        public Color defaultFillColor3;

        public Color defaultBackgroundColor;

        public Color defaultBackgroundColor2;

        public bool disableFill2Alert;

        /// <summary>
        /// Paired with fillGainColor and backgroundGainColor just below.
        /// </summary>
        public bool overrideGainColors;

        public Color fillGainColor;

        public Color backgroundGainColor;

        public Renderer mainRenderer;

        public Renderer backgroundRenderer;

        public WheelMesh wheelMesh;

        public WheelMesh wheelMeshBackground;

        /// <summary>
        /// These flags are public bools, so Unity serializes them and any inspector value becomes
        /// their state when the object loads.
        /// </summary>
        public bool tweening;

        public bool canTween;

        public bool inNonAlert;

        /// <summary>
        /// DOTween handle to this icon's scale tween, kept per icon rather than shared.
        /// </summary>
        public Tweener scaleTween;
    }

    /// <summary>
    /// Serializable group for one pickup bubble: its background image, its icon, an addressable
    /// sprite resource for the icon, and the DOTween tweeners kept for it.
    /// </summary>
    [Serializable]
    public class PickupBubbleImageGroup
    {
        public Image bubbleImage;

        public Image iconImage;

        public AddressableCount<Sprite> _spriteResource;

        public List<Tweener> tweeners;
    }

    /// <summary>
    /// Values are explicit because Unity stores enum fields as integers. Renaming or reordering
    /// entries keeps saved data valid, but changing a number does not.
    /// </summary>
    public enum StatusType
    {
        Hunger = 0,
        Exhaustion = 1,
        Cold = 2,
        Health = 3,
        Stamina = 4,
        GodVision = 5,
        Durability = 6
    }

    /// <summary>
    /// None = 0 is also the value an unassigned WeaponType field starts with.
    /// </summary>
    public enum WeaponType
    {
        None = 0,
        Melee = 1,
        Range = 2,
        GrapplingHook = 3
    }

    public StatusIcon stamina;

    public StatusIcon staminaOneTimeAdd;

    public StatusIcon staminaOutsideRing;

    public StatusIcon hunger;

    public StatusIcon exhaustion;

    public StatusIcon cold;

    public StatusIcon hungerTiny;

    public StatusIcon exhaustionTiny;

    public StatusIcon coldTiny;

    public StatusIcon health;

    public StatusIcon melee;

    public StatusIcon range;

    public StatusIcon grapplingHook;

    public StatusIcon godVision;

    public GameObject meleeDamaged;

    public GameObject rangeDamaged;

    public GameObject grapplingHookDamaged;

    /// <summary>
    /// Punch scale, duration and DOTween ease for the stat icon scale tween.
    /// </summary>
    public Vector3 statIconPunchScaleUp;

    public float statIconScaleTime;

    public Ease statIconScaleUpEase;

    public StatPerTimeChangeUI exhaustionSPTC;

    public StatPerTimeChangeUI healthSPTC;

    public StatPerTimeChangeUI hungerSPTC;

    public StatPerTimeChangeUI coldSPTC;

    public GameObject m_FPS;

    public GameObject quickTapInfo;

    public GameObject quickTapInfoFirstTime;

    public Image quickTapInfoImage;

    public RectTransform staminaRoot;

    public GameObject staminaTogglable;

    public ScaleUI staminaInputScale;

    public UIStaminaRegain staminaRegain;

    public UIStaminaBurnPerSecond staminaBurnPerSecond;

    public UIStaminaLoss staminaLoss;

    public UIStaminaUpgradeGain staminaUpgradeGain;

    public UIHealthUpgradeGain healthUpgradeGain;

    public float fadeInSpeed;

    public float fadeOutSpeed;

    /// <summary>
    /// worldToScreenCrosshairConversion is a plain scale factor stored next to the crosshair.
    /// </summary>
    public Circle m_Crosshair;

    public float worldToScreenCrosshairConversion;

    public Color defaultHealthFillColor;

    public Color defaultHealthBackgroundColor;

    public ParticleSystem hungerRegainParticleSystem;

    public ParticleSystem exhaustionRegainParticleSystem;

    public ParticleSystem coldRegainParticleSystem;

    public RectTransform crosshairLockRect;

    public RectTransform crosshairGrappleDamage;

    public Image[] crosshairLockImages;

    public AutoTweenImage exStaminaMod;

    public float exStaminaModFadeInTime;

    public float exStaminaModFadeOutTime;

    /// <summary>
    /// Low, medium and high sprite variants; the hunger overlay below has its own set of three.
    /// </summary>
    public Sprite exStaminaModTexLow;

    public Sprite exStaminaModTexMed;

    public Sprite exStaminaModTexHigh;

    public AutoTweenImage hungerStaminaMod;

    public AutoTweenImage hungerStaminaModOuterRing;

    public float hungerStaminaModImageFadeInTime;

    public float hungerStaminaModImageFadeOutTime;

    public Sprite hungerStaminaModTexLow;

    public Sprite hungerStaminaModTexMed;

    public Sprite hungerStaminaModTexHigh;

    public GameObject totemUpgradeGO;

    /// <summary>
    /// Header only labels the inspector; the fields that follow appear under "Pickup UI".
    /// </summary>
    [Header("Pickup UI")]
    public Ease pickupScaleUpEase;

    public Ease pickupScaleDownEase;

    public Ease pickupMoveDownEase;

    public Ease pickupMoveRightEase;

    public Ease pickupColorEase;

    public Ease pickupBagPunchEase;

    public Image pickupBagImage;

    public Vector3 defaultAnchoredPosition;

    public float pickupBubbleMoveDownTime;

    public float pickupBubbleFirstSpacing;

    public float pickupBubbleSpacing;

    public float pickupBubbleMoveIntoBagOffset;

    public Vector3 pickupBagPunchScale;

    public int pickupBagPunchVibration;

    public float pickupBagPunchElasticity;

    public float pickupScaleUpTime;

    public Color pickupScaledUpIconColor;

    public Color pickupScaledUpBubbleColor;

    public Vector3 pickupScaledUpScale;

    public float pickupScaleDownIntoBagTime;

    public Color pickupScaledDownIconColor;

    public Color pickupScaledDownBubbleColor;

    public Vector3 pickupScaledDownScale;

    public float pickupBagColorTweenTime;

    public Color pickupBagOnColor;

    public Color pickupBagOffColor;

    public GameObject pickupBadBreadcrumb;

    public GameObject upgradeReadyIcon;

    public RectTransform lockOnPoint;

    public bool _firstDisableFinished;

    public bool _mapTabBreadcrumb;

    /// <summary>
    /// Array of bubble groups assigned in the inspector.
    /// </summary>
    public PickupBubbleImageGroup[] pickupBubbles;

    /// <summary>
    /// Unity does not serialize Queue&lt;T&gt;, so this public field stays null after load until
    /// code assigns it.
    /// </summary>
    public Queue<PickupBubbleImageGroup> _pickupBubbleQueue;

    public Tweener _pickupBagColorTweener;

    public Tweener _pickupBagScaleTweener;

    /// <summary>
    /// The underscore fields from here down are public, so Unity serializes the colour and bools
    /// among them and saves them with the component.
    /// </summary>
    public Color _healthOverlayOffFillColor;

    public bool _hungerStaminaActive;

    public bool _hungerStaminaSecondStageActive;

    public bool _fadingOut;

    public bool _outfitUpgradeReady;

    public bool _forceNoBagBreadcrumb;

    public bool _hasBreadcrumb;
}
