/*
 * Extends the puzzle piece with three things: a list of each distinct magnet assigned through
 * Pdom, registration with the puzzle success handler while enabled (unless startFinished), and a
 * per-step InternalFixedUpdate. That update pushes the rigidbody toward a random remembered magnet
 * when there is no current magnet, or gives it a randomized upward impulse around the current one,
 * and it can force-explode another nearby magnet. Disabling clears AttachedOut on every remembered
 * magnet's item and unregisters the piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalneRex.Puzzle;
using MoreMountains.Tools;

public class PuzzleDamageableObjectWithUpdate : PuzzleDamageableObject {
    public bool dynamicForceExplodeNearMagnet;
    public float dynamicForceExplodeItemDamage;
    public float maxDistanceForceExplode;
    public EffectController effectControllerToPlayOnForceExplode;
    /// <summary>
    /// This is used because another object will manage Fixed Updating this object
    /// </summary>
    public bool _internalFixedUpdateCalled;
    public List<PuzzleDamageableObjectMagnet> _hitMagnets;

    /// <summary>
    /// Adds each distinct magnet once; nothing shown here removes magnets from the list.
    /// </summary>
    public override PuzzleDamageableObjectMagnet Pdom {
		set {
			_pdom = value;
			if (!_hitMagnets.Contains(_pdom)) {
				_hitMagnets.Add(_pdom);
			}
		}
	}
    public override bool Hit {
		set {
			_hit = value;
        }
	}
    public override Vector3 StartPosition {
        set { _startPosition = value; }
    }
    public bool InternalFixedUpdateCalled {
        set { _internalFixedUpdateCalled = value; }
    }

    public override void OnEnable() {
		base.OnEnable();

        if (!startFinished) {
            TalneRex.Manager.PuzzleSystemManager.Inst.puzzleSuccessHandler.AddPuzzleDampeableToList(this);
        }
    }

	public override void OnDisable() {
		base.OnDisable();

		foreach (PuzzleDamageableObjectMagnet inMagnet in _hitMagnets) {
			inMagnet.attachedItem.AttachedOut = false;
		}

        TalneRex.Manager.PuzzleSystemManager.Inst.puzzleSuccessHandler.RemovePuzzleDampeableFromList(this);
	}

	public void InternalFixedUpdate() {
        int inIndex;
        Vector3 directionToMagnet;
        PuzzleDamageableObjectMagnet forceExplodeMagnet;
        PuzzleDamageableObjectMagnet inMagnet;
        float forceExplodeMagnetDistance = 0;

        // Nothing happens until at least one magnet has been assigned.
        if (_hitMagnets.Count > 0) {
            if (_pdom == null) {
                if (addForceOnUpdateTowardsMagnet != 0) {
                    // With no current magnet, a remembered magnet is picked at random on each
                    // call. The direction to it and the current velocity are both passed through
                    // Math3d.ProjectVectorOnPlane with upwardForce, and the result is applied as a
                    // VelocityChange impulse, which ignores mass, scaled by
                    // addForceOnUpdateTowardsMagnet.
                    Vector3 randomMagnetDirection = (_hitMagnets[RXRandom.Int(0, _hitMagnets.Count)].transform.position - transform.position).normalized;
                    randomMagnetDirection = Math3d.ProjectVectorOnPlane(upwardForce, randomMagnetDirection);
                    rb.velocity = Math3d.ProjectVectorOnPlane(rb.velocity, upwardForce);
                    rb.AddForce(randomMagnetDirection * addForceOnUpdateTowardsMagnet, ForceMode.VelocityChange);
                }
            } else {
                if (dynamicForceExplodeNearMagnet) {
                    bool forceExplodeBool;

                    forceExplodeBool = false;
                    forceExplodeMagnet = null;
                    // Needs at least two magnets. It finds the nearest magnet other than _pdom
                    // whose item is not AttachedOut and that is closer than
                    // maxDistanceForceExplode. For example, with max 10 and candidates at 4 and 6
                    // it picks 4; with _pdom.forceExplodeDistance 5 the explosion fires, with 3 it
                    // does not.
                    if (_hitMagnets.Count > 1) {
                        forceExplodeMagnetDistance = maxDistanceForceExplode;
                        for (inIndex = 0; inIndex < _hitMagnets.Count; ++inIndex) {
                            inMagnet = _hitMagnets[inIndex];
                            if (!inMagnet.attachedItem.AttachedOut && inMagnet != _pdom) {
                                float distance = Vector3.Distance(transform.position, inMagnet.transform.position);
                                if (distance < forceExplodeMagnetDistance) {
                                    forceExplodeMagnetDistance = distance;
                                    forceExplodeMagnet = inMagnet;
                                    forceExplodeBool = true;
                                }
                            }
                        }
                    }
                    if (forceExplodeBool) {
                        if (forceExplodeMagnetDistance <= _pdom.forceExplodeDistance) {
                            inMagnet = forceExplodeMagnet;
                            // The chosen magnet is reparented under this object keeping its world
                            // pose. Its explode effect and this object's effect both play, and
                            // _pdom's own item takes dynamicForceExplodeItemDamage with a zero
                            // direction.
                            inMagnet.transform.SetParent(transform, true);
                            inMagnet.forceExplodeController.Play();

                            effectControllerToPlayOnForceExplode.Play();
                            _pdom.attachedItem.ApplyDamage(dynamicForceExplodeItemDamage, _pdom.attachedItem.transform.position, Vector3.zero);
                        }
                    }
                }

                if (addForceOnUpdateTowardsMagnet != 0) {
                    directionToMagnet = (_pdom.transform.position - transform.position);
                        Vector3 upwardForceVariation;
                        // Rotates upwardForce by random angles between -45 and 45 on each axis,
                        // projects it using the direction to _pdom, and applies it as a
                        // VelocityChange impulse.
                        upwardForceVariation = Quaternion.Euler(RXRandom.Range(-45, 45), RXRandom.Range(-45, 45), RXRandom.Range(-45, 45)) * upwardForce;
                        upwardForceVariation = Math3d.ProjectVectorOnPlane(upwardForceVariation, directionToMagnet);
                        rb.velocity = Math3d.ProjectVectorOnPlane(rb.velocity, upwardForce);
                        rb.AddForce(upwardForceVariation * addForceOnUpdateTowardsMagnet, ForceMode.VelocityChange);
                }
            }
        }
	}
}
