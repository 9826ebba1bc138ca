/*
 * Runs a pooled projectile that performs its own terrain hit test each frame instead of relying on
 * physics callbacks. Each frame, Update casts a ray along the velocity for the distance moved
 * since the last frame. A steep terrain hit bounces and despawns the projectile, and once killTime
 * has passed it slows, sinks and is despawned after five more seconds. Start begins a looping
 * flight sound that follows the projectile, and Despawn stops it, plays the hit sound, optionally
 * spawns an effect and returns the object to the pool.
 */
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BasicProjectile : MonoBehaviour
{
	public LayerMask hitLayers;
	public QueryTriggerInteraction triggerInteraction;
	public bool ignoreDeform = true;
	public Rigidbody rb;
	public bool faceMovementDirection;
	
	public float depth;
	
	public float damage;
	public float coldDamage;

	[Tooltip("If the projectile is flying for longer than this it will auto destroy")]
	public float killTime;
    public float _killTimer;
	public bool destroy;

    public PoolNames.MasterAudioSound flyLoopSound;
    public PlaySoundResult _flyLoopSoundResult;
    public PoolNames.MasterAudioSound onHitSound;
    public bool spawnOnHit;
    public PoolNames.PoolManagerObj spawnObj;

    public Vector3 _lastPosition;

    #region Start and Disable
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
		if(rb == null)
			rb = GetComponent<Rigidbody>();
		// An interpolated body is unparented so that it moves in world space.
		if(rb.interpolation == RigidbodyInterpolation.Interpolate)
			transform.SetParent(null);
		
        // Picks the PlaySound3DAndForget overload that matches the configured callbacks: with
        // callback, with call only, or neither.
        if(flyLoopSound.callback != null)
            _flyLoopSoundResult = MasterAudio.PlaySound3DAndForget(flyLoopSound.SoundType, flyLoopSound.transform, flyLoopSound.volume, flyLoopSound.pitch, 0, flyLoopSound.call, flyLoopSound.callback);
        else if(flyLoopSound.call != null)
            _flyLoopSoundResult = MasterAudio.PlaySound3DAndForget(flyLoopSound.SoundType, flyLoopSound.transform, flyLoopSound.volume, flyLoopSound.pitch, 0, flyLoopSound.call);
        else
            _flyLoopSoundResult = MasterAudio.PlaySound3DAndForget(flyLoopSound.SoundType, flyLoopSound.transform, flyLoopSound.volume, flyLoopSound.pitch);
        
        // If the sound variation has nothing to follow, it is told to follow this transform so the
        // loop moves with the projectile.
        if (_flyLoopSoundResult != null && _flyLoopSoundResult.ActingVariation && _flyLoopSoundResult.ActingVariation.ObjectToFollow == null)
            _flyLoopSoundResult.ActingVariation.SetCustomFollowTransform(transform);
	}
	#endregion

	#region Disable
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
		// Pool reuse resets the flags and the timer. Setting _lastPosition to the spawn point
		// keeps the first sweep from spanning the jump from the previous life's position.
		destroy = false;
		_killTimer = 0f;
		_lastPosition = transform.position;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		// Setting destroy makes Update stop as soon as the object is disabled.
		destroy = true;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Despawn(Vector3 hitpoint)
	{
        if (spawnOnHit)
        {
            if (WorldGlobal.spawnManager)
            {
                var inst = WorldGlobal.spawnManager.GetPool(spawnObj.pool, spawnObj.transform, spawnObj.initSpawnCount);
                if (inst != null)
                {
                    // With faceMovementDirection on, the effect is rotated to look along the
                    // current velocity.
                    var ins = inst.Spawn(hitpoint, faceMovementDirection ? Quaternion.LookRotation(rb.velocity, Vector3.up) : Quaternion.identity);
                    if (ins != null)
                    {
                        var despawn = ins.GetComponent<ParticleAutoDespawn>();
                        if (despawn)
                        {
                            despawn.Play();
                        }
                    }
                }
            }
        }

        if (_flyLoopSoundResult != null && _flyLoopSoundResult.ActingVariation)
        {
            _flyLoopSoundResult.ActingVariation.Stop();
        }

        MasterAudio.PlaySound3DAtTransformAndForget(onHitSound.SoundType, transform);

		WorldGlobal.spawnManager.DeSpawn(gameObject);
	}
	#endregion

	#region Action, do the hit check manually
	[MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Skips the update while the projectile is being removed or while its body is kinematic.
        if (destroy || rb.isKinematic)
            return;
			
		bool terrainHit = false;
		Vector3 point = Vector3.zero;
		
		//Sweep check it ahead of time, raycast front and end of the trail to see any hit point
		Vector3 castDir = rb.velocity;
		// A velocity too small to normalize falls back to world forward. A velocity with a tiny
		// squared magnitude below 1e-5 uses the projectile's own forward instead.
		if(castDir.normalized == Vector3.zero)
		{
			castDir = Vector3.forward;
		}
        else
        {
            if (castDir.sqrMagnitude < 1E-05f)
                castDir = transform.forward;
        }

		{
			if(Terrain.activeTerrain != null)
			{
				RaycastHit[] hitInfos = new RaycastHit[22];
			
				if(TouchReactIntegration.debug)
					Debug.DrawLine(_lastPosition, transform.position, rb.velocity.sqrMagnitude > 0.1f ? Color.red : Color.green);
	
				// The ray starts at last frame's position and its length equals the distance moved
				// since then, so it covers the frame's travel. It tests only the Terrain layer and
				// returns up to 22 hits.
				int hitCount = Physics.RaycastNonAlloc(_lastPosition, castDir, hitInfos, Vector3.Distance(_lastPosition, transform.position), 1 << LayerMask.NameToLayer("Terrain"), triggerInteraction);
				for(int i = 0; i < hitCount; i++)
				{
					RaycastHit hitInfo = hitInfos[i];
				
					// Surfaces more than 23 degrees from vertical-up count as steep hits. Flatter
					// hits only record the point and stop the scan, and the projectile keeps
					// flying.
					if( Vector3.Angle(Vector3.up, hitInfo.normal) > 23 )
					{
						{
							{
								if (spawnOnHit)
								{
									if (WorldGlobal.spawnManager)
									{
										var inst = WorldGlobal.spawnManager.GetPool(spawnObj.pool, spawnObj.transform, spawnObj.initSpawnCount);
										if (inst != null)
										{
											var ins = inst.Spawn(hitInfo.point + hitInfo.normal * 0.3f, Quaternion.identity);
											if (ins != null)
											{
												var despawn = ins.GetComponent<ParticleAutoDespawn>();
												if (despawn)
												{
													despawn.Play();
												}
											}
										}

                                        MasterAudio.PlaySound3DAtTransformAndForget(onHitSound.SoundType, transform);
									}
								}
							
								// Reflects the velocity off the surface and scales it by 0.04. For
								// example, a speed of 50 becomes 2 after the bounce, just before
								// the despawn.
								rb.velocity = Vector3.Reflect(rb.velocity, hitInfo.normal)*0.04f;
								terrainHit = true;
								point = hitInfo.point;
								break;
							}
						}
					}
					else
					{
						point = hitInfo.point;
						
						break;
					}
				}
			}
		}
		
		if(terrainHit)
		{
			Despawn(point);
			return;
		}

		// A killTime of zero or less turns off the timeout. Past it, each frame cuts the velocity
		// to a tenth and adds downward acceleration that grows with the overrun. For example, 0.5
		// s past killTime gives 50 units/s².
		if (killTime > 0)
		{
			_killTimer += Time.deltaTime;
			if (_killTimer > killTime)
			{
				rb.velocity *= 0.1f;
				transform.forward = Vector3.Lerp(transform.forward, rb.velocity.normalized, Time.deltaTime);
				rb.AddForce(Vector3.down*(_killTimer - killTime) * 100, ForceMode.Acceleration);

				// Five seconds after the timeout, the projectile despawns 3 units ahead of itself.
				if (_killTimer > killTime + 5f)
				{
					Despawn(transform.position+ transform.forward*3f );
					return;
				}
			}
		}
        // Stored only when the projectile survives the frame, and it becomes the start of the next
        // sweep.
        _lastPosition = transform.position;
	}
	#endregion
}
