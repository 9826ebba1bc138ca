/*
 * A hittable puzzle piece that works with the PuzzleMover on the tagged puzzle object nearest the
 * main camera, found once in Awake. Each enable clears the hit flag and records the start
 * position. A startFinished piece is then snapped straight to the mover's target; otherwise hits
 * stay blocked until the Wishing Cave forms are unlocked. HitPuzzleObject passes strong enough
 * hits to the mover's target magnet, while weak or unmatched hits schedule SetUnsuccessful, which
 * restores the off state and turns the mover back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalneRex.Puzzle;

public class PuzzleDamageableObject : MonoBehaviour {
    public GameObject onStateGO;
    public EffectController effectControllerPlayOnOnState;

    public bool setOffOnDisable;
    public GameObject offStateGO;
    public EffectController effectControllerPlayOnOffState;

    /// <summary>
    /// Only used when used with a MeleeAttackReturnProjectileSpawner
    /// </summary>
    [Tooltip("Only used when used with a MeleeAttackReturnProjectileSpawner")]
    public GameObject grabState;

    public bool startFinished;
    public float requireDamageAmount;
    public float hitDisableTime;
    public bool addForceOnHit;
    public EffectController effectControllerToPlayOnZeroDirection;
    public Rigidbody rb;
    public Collider col;
    public bool setIsTriggerOnHit;
    public float hitForce;
    public Vector3 upwardForce;
    public float addForceOnUpdateTowardsMagnet;
    /// <summary>
    /// Only used if called directly by another script otherwise this doesn't apply
    /// </summary>
    [Tooltip("Only used if called directly by another script otherwise this doesn't apply")]
    public float waitToSetUnsuccessfulTime;
    public PoolNames.MasterAudioSound overrideGrapplingHookSound;
    public PoolNames.MasterAudioSound overrideMeleeHitSound;

    public PuzzleDamageableObjectMagnet _pdom;
    public bool _hit;
    public PuzzleMover puzzleMover;
    public Vector3 rotationAmount;
    public bool tweenScale;
    public Vector3 scaleAmount;
    /// <summary>
    /// These are set-only and virtual; PuzzleDamageableObjectWithUpdate overrides Pdom so that it
    /// also records each magnet.
    /// </summary>
    public virtual PuzzleDamageableObjectMagnet Pdom {
        set { _pdom = value; }
    }
    public virtual bool Hit {
        set { _hit = value; }
    }
    public bool _allowHit;
    public virtual Vector3 StartPosition {
        set { _startPosition = value; }
    }
    public bool Success {
        get { return _success; }
    }
    public Vector3 _startPosition;
    public bool _success;

    public void Awake() {
        Transform trans;
        float playerDistance;

        // Awake runs before OnEnable, so puzzleMover is already set when a startFinished piece
        // calls MovePuzzleObject. The search starts from the main camera, not from this object.
        trans = Func.FindClosestTransform(Camera.main.transform, TagManager.CachedSObjValue("PuzzleGameObject"), out playerDistance);
        puzzleMover = trans.GetComponent<PuzzleMover>();
	}

    public virtual void OnEnable() {
        _hit = false;
        StartPosition = transform.position;

        if (startFinished) {
            _success = true;
            MovePuzzleObject();
        } else {
            _allowHit = false;
            // If a Wishing Cave controller exists, the first missing form, checking Leopard before
            // BabyYeti, gets a handler that allows hits 0.1 seconds after that form's event fires,
            // and the method returns with hits blocked. With both forms held, or with no
            // controller, hits are allowed at once.
            LevelSpecificControllers.WishingCaveLevelController wishingCaveLevelController = LevelManager.Instance.WishingCaveLevelController;

            if (wishingCaveLevelController != null) {
                bool notFound = true;

                if (!wishingCaveLevelController.HasForm(LevelSpecificControllers.WishingCaveLevelController.wishingCaveFormTypes.Lepord)) {
                    wishingCaveLevelController.WishingCaveForms.Leopard += () => {
                        notFound = false;
                        StartCoroutine(WaitToAllowHit());
                    };
                    notFound = false;
                }

                if (notFound && !wishingCaveLevelController.HasForm(LevelSpecificControllers.WishingCaveLevelController.wishingCaveFormTypes.BabyYeti)) {
                    wishingCaveLevelController.WishingCaveForms.BabyYeti += () => {
                        notFound = false;
                        StartCoroutine(WaitToAllowHit());
                    };
                    notFound = false;
                }

                if (!notFound) {
                    return;
                }
            }

            _allowHit = true;
        }
    }

    public void MovePuzzleObject() {
        puzzleMover.enabled = false;

        // Turns the mover off and moves the piece to the mover's target, taking only the target's
        // z angle; the x and y rotation stay as they were.
        transform.position = puzzleMover.targetTrans.position;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, puzzleMover.targetTrans.eulerAngles.z);
    }

    public PuzzleDamageableObjectMagnet CheckHighestPriorityMagnet(Vector3 inHitDirection) {
        int lastIndex;
        PuzzleDamageableObjectMagnet[] overlapData;
        int mark;
        PuzzleDamageableObjectMagnet missileMagnet;
        Vector3 missileDirection;
        float dotProduct;

        missileMagnet = null;
        // Searches outward from mark in the shared overlapData, checking mark - i and then mark +
        // i for each i below range / 2 (truncated). For example, range 7 gives mark, mark, mark-1,
        // mark+1, mark-2, mark+2. The first magnet whose direction to _pdom has a dot product with
        // inHitDirection of at least its minDotProduct is returned. An empty slot ends the search
        // early and returns the last magnet checked, or null. _pdom must be set.
        lastIndex = (int)(_pdom.range / 2);
        overlapData = TalneRex.Manager.PuzzleSystemManager.Inst.magnetTrigger.overlapData;
        mark = TalneRex.Manager.PuzzleSystemManager.Inst.magnetTrigger.mark;
        PuzzleDamageableObjectMagnet magnet;

        for (int i = 0; i < lastIndex; ++i) {
            magnet = overlapData[mark - i];
            if (!magnet) {
                break;
            } else {
                missileMagnet = magnet;
                missileDirection = (_pdom.transform.position - missileMagnet.transform.position).normalized;
                dotProduct = Vector3.Dot(inHitDirection, missileDirection);
                if (dotProduct >= missileMagnet.minDotProduct) {
                    return missileMagnet;
                }
            }
            magnet = overlapData[mark + i];
            if (!magnet) {
                break;
            } else {
                missileMagnet = magnet;
                missileDirection = (_pdom.transform.position - missileMagnet.transform.position).normalized;
                dotProduct = Vector3.Dot(inHitDirection, missileDirection);
                if (dotProduct >= missileMagnet.minDotProduct) {
                    return missileMagnet;
                }
            }
        }

        return missileMagnet;
    }

    public void HitPuzzleObject(float inDamage, Vector3 inHitDirection) {
        // At or above the threshold: if the mover already has hit magnets, nothing is passed on,
        // and SetUnsuccessful is scheduled only when there is no target magnet. Otherwise the
        // target magnet, if any, is hit and the zero-direction effect plays. Weaker damage always
        // schedules SetUnsuccessful.
        if (inDamage >= requireDamageAmount) {
            if (puzzleMover.HitMagnets.Count > 0) {
                if (puzzleMover.targetMagnet == null) {
                    WaitThenSetUnsuccessful();
                }
                return;
            }

            if (puzzleMover.targetMagnet != null) {
                puzzleMover.HitMagnet(puzzleMover.targetMagnet);
            }

            if (effectControllerToPlayOnZeroDirection != null) {
                effectControllerToPlayOnZeroDirection.Play();
            }

            return;
        }
        WaitThenSetUnsuccessful();
    }

    // The player's trigger reached the piece: a hit hard enough to count, away from the player.
    public void OnTriggerHit(Player inPlayer) {
        HitPuzzleObject(requireDamageAmount, (transform.position - inPlayer.transform.position).normalized);
    }

    public void SetInstantSuccess() {
        _success = true;
        if (onStateGO != null) {
            onStateGO.SetActive(true);
        }
        if (offStateGO != null) {
            offStateGO.SetActive(false);
        }
    }

    public IEnumerator WaitToAllowHit() {
        yield return new WaitForSeconds(0.1f);
        SetAllowHit();
    }

    public void SetAllowHit() {
        _allowHit = true;
    }

    public void WaitThenSetUnsuccessful() {
        StartCoroutine(WaitToSetUnsuccessful());
    }

    /// <summary>
    /// Waits waitToSetUnsuccessfulTime; a value of 0 still yields once.
    /// </summary>
    public IEnumerator WaitToSetUnsuccessful() {
        yield return new WaitForSeconds(waitToSetUnsuccessfulTime);
        SetUnsuccessful();
    }

    /// <summary>
    /// Makes the piece ready for another try: the off state is shown, the on state is hidden, hits
    /// are allowed again and the mover is turned back on.
    /// </summary>
    public void SetUnsuccessful() {
        _success = false;
        if (onStateGO != null) {
            onStateGO.SetActive(false);
        }
        if (offStateGO != null) {
            offStateGO.SetActive(true);
        }
        // SwapGrabState(false) then hides the off state again and shows grabState, so a piece that
        // has a grab state ends up showing that instead.
        if (grabState != null) {
            SwapGrabState(false);
        }

        _allowHit = true;
        _hit = false;
        puzzleMover.enabled = true;
    }

    /// <summary>
    /// There are no null checks here, so onStateGO and offStateGO must be assigned. true shows the
    /// on state and hides grabState, false does the reverse, and offStateGO is hidden in both
    /// cases.
    /// </summary>
    public void SwapGrabState(bool inToggle) {
        onStateGO.SetActive(inToggle);
        offStateGO.SetActive(false);
        grabState.SetActive(!inToggle);
    }

    // Back to a solid piece after a hit made it a trigger.
    public void ResetColliders() {
        if (setIsTriggerOnHit) {
            col.isTrigger = false;
        }
    }

    /// <summary>
    /// With setOffOnDisable, disabling the piece also resets it, which turns the mover back on.
    /// </summary>
    public virtual void OnDisable() {
        if (setOffOnDisable) {
            SetUnsuccessful();
        }
    }
}
