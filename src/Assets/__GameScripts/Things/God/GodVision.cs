/*
 * Shows a guiding effect toward named scene objects while the game sleeps. OnGameSleep and
 * OnGameWake flip EnableGodVision, which finds the objects by name and spawns a tendril and a
 * particle per object from tendrillEffect, keeping _tendrills, _particles and _tendrillTimes
 * index-aligned with _sceneReferenceGOs. Update acts only while the inspector flag enableGodVision
 * is set: it raises the parent toward height, then moves each tendril toward its object on a 0 to
 * 1 timer and drags the particle along.
 */
using System.Collections.Generic;
using UnityEngine;

public class GodVision : MonoBehaviour
{
    public AnimationCurve tendrillSpeedCurve;
    public float particleLifeTime;
    public float heightUpSpeedMax;
    public float heightDownSpeed;
    public float heightPredictionAmount;
    public float heightUpChangeSpeed;
    public float restartDistance;
    public PoolNames.PoolManagerObj tendrillEffect;
    public bool enableGodVision;
    public float height;
    public float startHeightOffset;
    public float startSideOffset;
    public float startForwardOffset;
    [Header("Boss Positions")]
    public string[] sceneReferences;
    public List<GameObject> _sceneReferenceGOs;
    public List<GameObject> _tendrills;
    public List<GameObject> _particles;
    public List<float> _tendrillTimes;
    public bool _enableGodVision;
    public float _curHeightUpSpeed;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // These handlers change only the backing state; Update still needs enableGodVision set
        // before anything moves.
        EventManager.Register(EventNames.OnGameSleep, delegate () { EnableGodVision = true; });
        EventManager.Register(EventNames.OnGameWake, delegate () { EnableGodVision = false; });
    }


    public bool EnableGodVision
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _enableGodVision;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            // Assigning the current value does nothing, so repeated events do not respawn effects.
            if (_enableGodVision != value)
            {
                if (value)
                {
                    _sceneReferenceGOs = new List<GameObject>();
                    if (sceneReferences.Length > 0)
                        for (int i = 0; i < sceneReferences.Length; i++)
                            _sceneReferenceGOs.Add(GameObject.Find(sceneReferences[i]));
                    // Names GameObject.Find cannot resolve leave nulls, which are dropped so
                    // indices match across the lists.
                    _sceneReferenceGOs.RemoveAll(go => go == null);

                    // With no object found the old lists are left as they are, yet
                    // _enableGodVision still becomes true below.
                    if (_sceneReferenceGOs.Count > 0)
                    {
                        _tendrills.Clear();
                        _particles.Clear();
                        _tendrillTimes.Clear();
                        for (int i = 0; i < _sceneReferenceGOs.Count; i++)
                            if (_sceneReferenceGOs[i] != null)
                            {
                                _tendrills.Add(tendrillEffect.Spawn(null).gameObject);
                                _particles.Add(tendrillEffect.Spawn(StartPosition()).gameObject);
                                _tendrillTimes.Add(0);
                            }
                    }
                }
                else
                {
                    _tendrills.Clear();
                    _particles.Clear();
                    _tendrillTimes.Clear();
                    // Disabling clears the lists and kills every instance spawned from
                    // tendrillEffect.
                    tendrillEffect.KillAll();
                }

                _enableGodVision = value;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 StartPosition()
    {
        // Start point relative to this transform: left by startSideOffset, up by
        // startHeightOffset, forward by startForwardOffset.
        return transform.position + (-transform.right * startSideOffset) + (transform.up * startHeightOffset) + (transform.forward * startForwardOffset);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (enableGodVision)
        {
            if (!_enableGodVision)
                EnableGodVision = enableGodVision;
            else
            {
                // Below height the climb speed grows by heightUpChangeSpeed each frame up to
                // heightUpSpeedMax; with 0.01 and 0.05 the cap is reached after five frames. At or
                // above height it flips to -heightDownSpeed and all particles are hidden below the
                // start point.
                if (transform.position.y < height)
                    _curHeightUpSpeed += heightUpChangeSpeed;
                else
                {
                    _curHeightUpSpeed = -heightDownSpeed;

                    if (_particles.Count > 0)
                        for (int i = 0; i < _particles.Count; i++)
                        {
                            _particles[i].transform.localScale = Vector3.zero;
                            _particles[i].transform.position = transform.position + (-transform.right * startSideOffset) + (transform.forward * startForwardOffset - (Vector3.up * startHeightOffset));
                        }
                }
                if (_curHeightUpSpeed > heightUpSpeedMax)
                    _curHeightUpSpeed = heightUpSpeedMax;
                else if (_curHeightUpSpeed < -heightDownSpeed)
                    _curHeightUpSpeed = -heightDownSpeed;

                // The step is per frame scaled by Time.timeScale, not deltaTime, so the climb rate
                // follows the frame rate.
                transform.parent.transform.position += (Vector3.up * _curHeightUpSpeed * Time.timeScale);
                if (_sceneReferenceGOs.Count > 0)
                    for (int i = 0; i < _sceneReferenceGOs.Count; i++)
                        if (_sceneReferenceGOs[i] != null)
                        {
                            // A particle within restartDistance of its object restarts that
                            // tendril's timer.
                            if ((_particles[i].transform.position - _sceneReferenceGOs[i].transform.position).magnitude < restartDistance)
                                _tendrillTimes[i] = 0;
                            if (_tendrillTimes[i] >= 1f)
                            {
                                _tendrills[i].transform.localScale = Vector3.zero;
                            }
                            else
                            {
                                if (_tendrillTimes[i] == 0)
                                {
                                    var dirVec = _sceneReferenceGOs[i].transform.position - StartPosition();
                                    // At timer zero the particle is set particleLifeTime units
                                    // from the start point along the line to the object.
                                    _particles[i].transform.position = StartPosition() + (dirVec.normalized * particleLifeTime);
                                }

                                var dir = (_tendrills[i].transform.position - _sceneReferenceGOs[i].transform.position);
                                // Farther objects and lower curve values slow the timer: distance
                                // 20, curve value 1 and deltaTime 0.02 add 0.001.
                                _tendrillTimes[i] += Time.deltaTime / (dir.magnitude * tendrillSpeedCurve.Evaluate(_tendrillTimes[i]));
                                if (_tendrillTimes[i] >= 1)
                                {
                                    _tendrills[i].transform.localScale = Vector3.zero;
                                    continue;
                                }
                                // The lerp starts from the tendril's current position each frame,
                                // so it closes in faster than a lerp from a fixed start.
                                var point = Vector3.Lerp(_tendrills[i].transform.position, _sceneReferenceGOs[i].transform.position, _tendrillTimes[i]);
                                _tendrills[i].transform.localScale = Vector3.one;
                                _tendrills[i].transform.position = point;
                                _tendrills[i].transform.rotation = Quaternion.FromToRotation(Vector3.forward, point - _sceneReferenceGOs[i].transform.position);
                                // The timer also gains a plain deltaTime on top of the
                                // distance-based step.
                                _tendrillTimes[i] += Time.deltaTime;

                                // The particle moves along dir, pointing from the object toward
                                // the tendril, by heightPredictionAmount per frame scaled by
                                // Time.timeScale.
                                _particles[i].transform.position = _particles[i].transform.position + (dir.normalized * heightPredictionAmount * Time.timeScale);
                                _particles[i].transform.localScale = Vector3.one;
                            }
                        }
            }
        }
    }

}
