/*
 * Boss character that tracks its own death and plays footstep sounds from its feet. Awake
 * subscribes OnFootstep to each foot, and each step picks a sound from the foot's current ground
 * type and the animator's move speed. PreAwake caches the player singleton before base setup runs,
 * and OnZeroHealth sets isDead before the base handling runs.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using System.Collections;

public class Boss : Character
{
    [Header("Boss Class Variables")]
    public PullSwitch[] allPullSwitchs;
    public HeightBasedBossFootstep[] footsteps;
    public TPCamera.ThirdPersonCameraController[] climbAreaCameras;
    public bool _isPlayerOnCamera;
    public bool isDead;
    public Player player;

    public override bool IsDead
    {
        get
        {
            return isDead;
        }
    }

    /// <summary>
    /// Matches by substring of each foot's GameObject name, so every foot whose name contains the
    /// text is switched, not only an exact match.
    /// </summary>
    public void ToggleFootstep(string name, bool active)
    {
        for (int i = 0; i < footsteps.Length; i++)
        {
            if (footsteps[i].name.Contains(name))
                footsteps[i].gameObject.SetActive(active);
        }
    }

    public Renderer Renderer
    {
        set
        {

        }
    }


    public override void SetPlayerOn(Player inPlayer)
    {

    }
    
    public override void Awake()
    {
        base.Awake();
        // Each foot passes itself to the shared handler, so OnFootstep can read that foot's
        // animator and sound entries.
        for (int i = 0; i < footsteps.Length; i++)
            footsteps[i].onFootstep += OnFootstep;
    }

    // A foot came down: it plays its step of the current ground type for the boss's move speed.
    public void OnFootstep(HeightBasedBossFootstep inFootstep)
    {
        float speed = inFootstep.animator.GetFloat(inFootstep.moveParameter);
        foreach (HeightBasedBossFootstep.BossFootstepContainer footstep in inFootstep.footsteps)
        {
            // Speed bounds are inclusive and list order decides overlaps: at speed 2, with entries
            // of 0–2 and 2–5, the first one plays.
            if (footstep.type == inFootstep.CurrentType && speed >= footstep.minSpeed && speed <= footstep.maxSpeed)
            {
                inFootstep.FootstepAction(footstep);
                return;
            }
        }
    }

    public override void PreAwake()
    {
        // make sure player is acquired before anything else is ran
        player = Player.Instance;
        base.PreAwake();
    }

    protected override void OnZeroHealth()
    {
        isDead = true;
        base.OnZeroHealth();
    }

    // Plays the boss's effect controller of that name.
    public IEnumerator FxEvent(string inName, object inParameter)
    {
        PlayEffectController(inName);
        // Yields one frame after starting the effect; inParameter is not read.
        yield return null;
    }
    
    public override float AffectHealth(float inAmount, Vector3 inPosition, Vector3 inEulerAngle, Transform hit = null, OnHitType inHitType = OnHitType.Ignore, bool inTriggerOnHit = true, bool inDrown = false, bool inIgnoreKnockDown = false)
    {
        float tempReturn = 0;

        tempReturn = base.AffectHealth(inAmount, inPosition, inEulerAngle, hit, inHitType, inTriggerOnHit, inDrown, inIgnoreKnockDown);

        return tempReturn;
    }
}
