/*
 * Drives one pooled falling object from launch to removal. OnEnable pushes and spins the rigidbody
 * with randomized force, reloads the timers, may spawn a ground warning marker and restarts the
 * spotlight through ResetSpotlight, which runs the FadeOutSpotlight coroutine. Update counts the
 * timers down, fades the spotlight by distance, stretches a shadow plane between startPoint and
 * the object, and keeps the warning marker on the ground. DestroyEffect is the shared exit,
 * reached from the forward raycast in Update or from OnCollisionEnter; it deactivates the object
 * instead of destroying it, so state must be reset for the next enable.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class FallingProjectileEffect : MonoBehaviour
{
    public bool updateInEditMode;
    public Rigidbody mainRigidbody;
    public Vector3 addForce;
    public Vector3 addForceMax;
    public bool useLookAtPlayer;
    public float minDotToLookAtPlayer;
    public float randomSphereAroundPlayer;
    public bool useLocalForce;
    public GameObject visualMesh;

    public Collider objCollider;
    [Header("Destroy Options")]
    public bool disableColliderOnStartFalling;
    public float disableDistance;
    public float disableColliderTime;
    public float _disableColliderTimer;
    public float autoDestroyTime;
    public float _autoDestroyTimer;

    [Header("Spot Light")]
    public bool useSpotlight;
    public float spotLightIntensity;
    public float fadeOutSpotLightTime;
    public Vector3 spotLightStartPosition;
    public Vector3 spotLightStartEulerAngles;
    public Light spotLight;

    [Header("Shadow Plane")]
    public bool useShadowPlane;
    public Transform startPoint;
    public Transform shadowPlane;
    public float heightOffset;
    public float farDistance;
    public Vector3 farScale;
    public float closeDistance;
    public Vector3 closeScale;
    public LayerMask hitLayers;
    public string[] hitTags;
    public float instantDestroyRange;
    public LayerMask instantDestroyLayers;
    public PoolNames.PoolManagerObj onShatterInAirEffect;

    [Header("Warning Particle Effect")]

    public PoolNames.PoolManagerObj warningParticleEffect;
    [Tooltip("Z Forward of this transform is used as the direction")]
    public Transform warningParticleRaycastDirection;
    public bool warningCastDistanceBasedOnVelocityAndTime;
    public bool disableWarningOnHit;
    public bool _spawned;
    public Transform _spawnedWarning;


    [Header("Hit FX")]
    public PoolNames.PoolManagerObj onDestroyEffect;
    public PoolNames.MasterAudioSound fallingLoopSound;
    public PlaySoundResult _fallingLoopResult;

    public PoolNames.MasterAudioSound onEnableSound;

    public RaycastHit _hitInfo;

    public float _startHeight;
    public float _fadeOutSpotlightTime;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Each axis gets a random extra between 0 and addForceMax on that axis on top of addForce;
        // with addForce (0,0,5) and addForceMax.z 2 the forward push lands between 5 and 7.
        mainRigidbody.AddForce(addForce + Vector3.forward * UnityEngine.Random.Range(0, addForceMax.z) + Vector3.right * UnityEngine.Random.Range(0, addForceMax.x) + Vector3.up * UnityEngine.Random.Range(0, addForceMax.y));
        // Torque reuses the same vectors scaled by ten, so the spin grows with the push.
        mainRigidbody.AddTorque((addForce * 10) + Vector3.forward * UnityEngine.Random.Range(0, addForceMax.z * 10) + Vector3.right * UnityEngine.Random.Range(0, addForceMax.x * 10) + Vector3.up * UnityEngine.Random.Range(0, addForceMax.y * 10));
        // Timers are reloaded here because the object is recycled through SetActive rather than
        // created anew.
        _autoDestroyTimer = autoDestroyTime;
        _disableColliderTimer = disableColliderTime;
        if(objCollider != null)
            objCollider.enabled = true;
        // A marker is spawned only when _spawned is false and the effect's spawnLocalPosition is
        // zero; Update later recognises the marker by it still sitting at that local position.
        if (warningParticleEffect != null && warningParticleEffect.spawnLocalPosition == Vector3.zero && !_spawned)
            _spawnedWarning = warningParticleEffect.Spawn(transform.position, null, transform.parent);
        ResetSpotlight();

        // The aim only happens when the object already faces roughly the player's way: the dot of
        // the two forward vectors must exceed minDotToLookAtPlayer. The target is jittered by a
        // random point on a sphere of radius randomSphereAroundPlayer, and the enable sound plays
        // only in this branch.
        if (PersistentUIManager.Instance != null)
            if (useLookAtPlayer && Vector3.Dot(transform.forward, PersistentUIManager.Instance.GetCurrentPlayer.transform.forward) > minDotToLookAtPlayer)
            {
                transform.LookAt(PersistentUIManager.Instance.GetCurrentPlayer.transform.position + (UnityEngine.Random.onUnitSphere * randomSphereAroundPlayer));
                if (onEnableSound.SoundType != "" && onEnableSound.SoundType != null)
                    onEnableSound.Play();
            }

    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (objCollider != null)
            objCollider.enabled = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // With ExecuteInEditMode this also ticks in the editor, so outside play mode it is gated
        // by updateInEditMode.
        if (Application.isPlaying || updateInEditMode)
        {
            // An autoDestroyTime of zero or less turns the timeout off. The timer is tested before
            // it is decremented, so deactivation happens on the frame after it first goes below
            // zero.
            if (autoDestroyTime > 0)
            {
                if (_autoDestroyTimer < 0)
                {
                    mainRigidbody.velocity = Vector3.zero;
                    gameObject.SetActive(false);
                    return;
                }
                else
                    _autoDestroyTimer -= Time.deltaTime;
            }
            // While the collider countdown runs, the spotlight branch is skipped; the timer is
            // pinned to exactly zero on expiry, which stops the countdown and lets the spotlight
            // take over from the next frame.
            if (disableColliderOnStartFalling && _disableColliderTimer > 0)
            {

                _disableColliderTimer -= Time.deltaTime;
                if (_disableColliderTimer < 0)
                {
                    objCollider.enabled = false;
                    _disableColliderTimer = 0;
                }
            }
            else if (useSpotlight)
            {
                // Intensity falls off linearly between disableDistance and twice disableDistance.
                // With disableDistance 10 and a gap of 15 the clamp gives 5, the ratio 0.5, so
                // half of spotLightIntensity; 10 or less gives full, 20 or more gives zero.
                spotLight.intensity = Mathf.Lerp(0, spotLightIntensity, 1 - (Mathf.Clamp((spotLight.transform.position - transform.position).magnitude - disableDistance, 0, disableDistance) / disableDistance));
                spotLight.transform.LookAt(transform);
            }


            if (useShadowPlane)
            {
                Vector3 dir = transform.position - startPoint.position;
                Ray r = new Ray(startPoint.position, dir);
                // The plane sits on the line from startPoint through the object, heightOffset
                // beyond the object.
                shadowPlane.position = r.GetPoint(dir.magnitude + heightOffset);
                shadowPlane.rotation = Quaternion.LookRotation(dir, Vector3.up);

                // Vector3.Lerp clamps its factor, so the scale stays between closeScale and
                // farScale.
                shadowPlane.localScale = Vector3.Lerp(closeScale, farScale, shadowPlane.localPosition.z / farDistance);
                // The instant-destroy probe along the object's forward runs only in this branch;
                // its result stays in _hitInfo for DestroyEffect.
                if (Physics.Raycast(transform.position, transform.forward, out _hitInfo, instantDestroyRange, instantDestroyLayers))
                    DestroyEffect(true);
            }


            if (warningParticleEffect != null && _spawnedWarning != null && _spawnedWarning.localPosition == warningParticleEffect.spawnLocalPosition)
            {
                // spawnLayers belongs to the shared pool settings, so it is swapped to
                // instantDestroyLayers only for this raycast and restored at once.
                var layers = warningParticleEffect.spawnLayers;
                warningParticleEffect.spawnLayers = instantDestroyLayers;
                _spawnedWarning.position = warningParticleEffect.GetRaycastHitPoint(warningParticleRaycastDirection.transform.position, warningParticleRaycastDirection.transform.forward, 100, 0, 3, 0.1f);
                warningParticleEffect.spawnLayers = layers;
                // The marker's forward is turned to the normal read from
                // LineCollisionSphere.hitInfo.
                _spawnedWarning.rotation = Quaternion.FromToRotation(Vector3.forward, LineCollisionSphere.hitInfo.normal);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DestroyEffect(bool inInstantDestroy)
    {
        if (_fallingLoopResult != null && _fallingLoopResult.ActingVariation != null)
            _fallingLoopResult.ActingVariation.FadeOutNow();
        // The warning marker is hidden by zero scale rather than despawned.
        if (warningParticleEffect != null && _spawnedWarning != null)
            _spawnedWarning.localScale = Vector3.zero;

        // The instant branch spawns the shatter effect in the air plus the destroy effect on this
        // transform; otherwise the destroy effect goes to _hitInfo, the last forward raycast
        // result from Update, facing along its normal.
        if (inInstantDestroy)
        {
            // A zero heightOffset is overwritten with 8 and keeps that value, which also changes
            // the range later set by ResetSpotlight.
            if (heightOffset == 0)
            {
                heightOffset = 8;
            }
            // The integer Random.Range excludes its maximum, so x and z jitter runs from -10 to 9.
            // Vertical offset: y 20, a roll of 3, _startHeight 0 and heightOffset 8 give 31,
            // placing the effect at height 51.
            onShatterInAirEffect.Spawn(transform.position + new Vector3(UnityEngine.Random.Range(-10, 10), (transform.position.y + UnityEngine.Random.Range(0, 10)) - _startHeight + heightOffset, UnityEngine.Random.Range(-10, 10)), transform.forward, PooledObjectManager.MGR.TempPoolContainer);
            onDestroyEffect.SpawnOnOverride(transform, Vector3.zero, Quaternion.identity, transform);
        }
        else
            onDestroyEffect.SpawnOnOverride(_hitInfo.point, Vector3.zero, Quaternion.FromToRotation(Vector3.forward, _hitInfo.normal));
        // Velocity and rotation are cleared so the recycled object starts clean on its next
        // OnEnable.
        mainRigidbody.velocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        gameObject.SetActive(false);

        ResetSpotlight();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ResetSpotlight()
    {

        if (useSpotlight)
        {
            spotLight.intensity = 0;
            spotLight.transform.localPosition = spotLightStartPosition;
            spotLight.transform.localRotation = Quaternion.Euler(spotLightStartEulerAngles);
            // Range grows with heightOffset: 8 gives (8 + 5) * 5 = 65.
            spotLight.range = (heightOffset + 5) * 5;
            StartCoroutine(FadeOutSpotlight());
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator FadeOutSpotlight()
    {
        // First phase holds the light for fadeOutSpotLightTime seconds; a zero setting forces the
        // counter to -1 so this loop ends after one frame.
        _fadeOutSpotlightTime = fadeOutSpotLightTime;
        while (_fadeOutSpotlightTime > 0)
        {
            _fadeOutSpotlightTime -= Time.deltaTime;
            if (fadeOutSpotLightTime == 0)
                _fadeOutSpotlightTime = -1;
            yield return null;
        }

        // Second phase drains one unit of intensity per second while sliding the light down at 100
        // + heightOffset * 10 units per second; dropping below zero snaps it to -1 to end the
        // loop.
        while (spotLight.intensity > 0)
        {
            spotLight.intensity -= Time.deltaTime;
            if (spotLight.intensity < 0)
                spotLight.intensity = -1;
            else
                spotLight.transform.localPosition += Vector3.down * Time.deltaTime * (100 + (heightOffset * 10));

            yield return null;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnCollisionEnter(Collision collision)
    {
        // With the player on the ground any collider in hitLayers ends the fall; while airborne
        // only colliders whose tag is in hitTags do. Without a current player nothing happens.
        if (PersistentUIManager.Instance != null)
        {
            if (PersistentUIManager.Instance.GetCurrentPlayer != null)
            {
                if (PersistentUIManager.Instance.GetCurrentPlayer.PlayerOnGround())
                {
                    // The layer bit is already in the mask exactly when OR-ing it in leaves the
                    // mask unchanged.
                    if (hitLayers == (hitLayers | (1 << collision.gameObject.layer)))
                    {
                        DestroyEffect(false);
                    }
                }
                else
                    if (hitTags.Contains(collision.gameObject.tag))
                    DestroyEffect(false);
            }

        }


    }
}
