using UnityEngine;

public class SpawnAndShootArrowBehavior : BaseBehavior {

	[Range(0,1)]
	public float spawnTime = 0;
	[Range(0,1)]
	public float shootTime = 0;
	public float shootForce = 0;
	public string arrowID = "";

	public float arrowDamage = 0;

    public string arrowOverrideDamageDifficulty;

    public bool overrideArrowDamage;

	[Tooltip("If true will damage enemies and player")]
	public bool targetAll = false;

	public bool aimAtPlayer = false;
	public float aimAtPlayerHeightOffset = 0.5f;

	public bool tryMissFirstShot = false;
	public float tryMissDistance = 5;
	public float tryMissHeight = 5;

	public float randomOffset = 0;

	public Vector3 scaleWhileInHand = Vector3.one;

	public string transformName = "";
	public Animator _bowAnimator;
	public string pullbackBoolBowAnimator;
	public string fireTriggerBowAnimator;

	[Tooltip("The name of attachment point we can find on character component. If we don't use this then we will just use animator for position and rotation")]
	public string attachmentPoint = "";
	[Tooltip("Are we using offset and what's the relative space. Self, is the attachment point space if there is one or this Animator space. World is the world space.")]
	public Space attachOffsetSpace = Space.Self;
	public Vector3 attachOffset = Vector3.zero;

	[Tooltip("We want to override rotation. Self, is the attachment point space if there is one or this Animator space. World is the world space.")]
	public Space overrideRotationSpace = Space.World;
	public Vector3 overrideRotation = Vector3.zero;

	public bool _spawned = false;
	public bool _shot = false;
	public TalneRex.Data.ItemData _arrow;
	public Projectile _projectile;
	public Transform _attachmentPoint;
	public bool _firstShot;
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Init (Character inCharacter)
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if (layerIndex < 0)
			return;

		_spawned = false;
		_shot = false;

		_firstShot = true;

		if (_bowAnimator == null)
		{
			var character = GetCharacter(animator);

			GameObject bowAnimator = character.GetBehaviourVariableObject(Character.enemyBowAnimatorObject);

			if (bowAnimator != null)
			{
				var bowAnimatorTransform = bowAnimator.transform.FindDeepChild(transformName);

				if (bowAnimatorTransform != null)
					_bowAnimator = bowAnimatorTransform.GetComponent<Animator>();
			}

			if (_bowAnimator == null)
			{
				var bowAnimatorChild = character.transform.FindDeepChild(transformName);

				if ( bowAnimatorChild != null )
					_bowAnimator = bowAnimatorChild.GetComponent<Animator>();
			}

			#if UNITY_EDITOR
			if ( _bowAnimator == null )
				Debug.LogWarning("Unable to find a bow animator for arrow spawn behavior");
			#endif
		}

		if (attachmentPoint != "" && _attachmentPoint == null)
		{
			var character = GetCharacter(animator);
			_attachmentPoint = character.GetAttachmentPoint(attachmentPoint);
		}
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		var t = GetNormalizedTime(animator, stateInfo, layerIndex);

		if (t % 1 >= spawnTime && _spawned == false)
		{
            if ( spawnTime < shootTime )
			    Spawn(t, animator);
		}

		if (t % 1 >= shootTime && _shot == false)
		{
			if ( shootTime <= spawnTime )
				Spawn(t, animator);

            if (tryMissFirstShot == false || _firstShot == false)
                Shoot(t, animator);
            else
            {
                Shoot(t, animator);
                _firstShot = false;
                return;
            }
        }

		if (_shot == false && _projectile != null)
		{
			if ( _attachmentPoint != null && attachOffsetSpace == Space.Self )
			{
				Quaternion rotation = _attachmentPoint.transform.rotation;
				if (overrideRotationSpace == Space.Self )
					rotation = rotation * Quaternion.Euler(overrideRotation);

				_projectile.transform.position = _attachmentPoint.transform.TransformPoint(attachOffset);
				_projectile.transform.rotation = rotation;
			}
			else
			{
				Quaternion rotation = animator.transform.rotation;
				if (overrideRotationSpace == Space.Self)
					rotation = rotation * Quaternion.Euler(overrideRotation);

				_projectile.transform.position =animator.transform.TransformPoint(attachOffset);
				_projectile.transform.rotation = rotation;
			}
		}
	}

	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Spawn(float time, Animator animator)
	{
        //Don't do anything
        if (_arrow == null && (arrowID == "" || arrowID == null) && pullbackBoolBowAnimator == "")
        {
            _spawned = true;
            return;
        }

        if (!string.IsNullOrEmpty(pullbackBoolBowAnimator))
        {
            //Start the bow pullback
            _bowAnimator.SetBool(pullbackBoolBowAnimator, true);
            _spawned = true;
            return;
        }
        
		var character = GetCharacter(animator);

        //No arrow set, so we want to use the one assigned to the character.
        if (_arrow == null && (arrowID == "" || arrowID == null))
        {
            _arrow = character.GetEnemyAttachmentData(Arrow.kAttachmentID).data;
			_arrow = character.OverrideDataWithBlackboard(Arrow.kAttachmentID, _arrow);
        }

        if (_arrow != null)
        {
            _projectile = TalneRexManager.PoolManager.GameObjectGeneralSpawn(TalneRexManager.GetPoolManager(_arrow.Item.spawnPool), animator.transform.position, animator.transform.rotation).GetComponentInChildren<Projectile>();          
        }
        else
        {
            _projectile = TalneRexManager.PoolManager.GameObjectGeneralSpawn(TalneRexManager.GetPoolManager(arrowID), animator.transform.position, animator.transform.rotation).GetComponentInChildren<Projectile>();
        }

		ArrowData arrowData = _projectile.GetComponentInChildren<ArrowData>();

		if (arrowOverrideDamageDifficulty != null && arrowOverrideDamageDifficulty != "" && animator.GetFloat(arrowOverrideDamageDifficulty) != -1 && overrideArrowDamage)
		{
			arrowDamage = animator.GetFloat(arrowOverrideDamageDifficulty);
		}

		if (targetAll)
			arrowData.faction = Actor.FactionEnum.Neutral;
		else if (character.Faction == Actor.FactionEnum.Player)
			arrowData.faction = Actor.FactionEnum.Enemy;
		else
			arrowData.faction = character.Faction;
		arrowData.damage = arrowDamage;
		arrowData.weaponHolder = character;

		_projectile.GetComponent<Rigidbody> ().isKinematic = true;
		
		if ( _attachmentPoint != null )
		{
			_projectile.transform.parent = _attachmentPoint;
			_projectile.transform.localPosition = attachOffset;
		}
		else
			_projectile.transform.parent = animator.transform;

        AudioController.instance.PlayAudio(animator.transform);
		_spawned = true;

        if (randomOffset > 0)
            _projectile.transform.rotation *= Quaternion.AngleAxis (Random.Range(-randomOffset, randomOffset), Vector3.up);

		if (overrideRotationSpace == Space.Self )
			_projectile.transform.localRotation = Quaternion.Euler(overrideRotation) * _projectile.transform.localRotation;
		else
			_projectile.transform.rotation = Quaternion.Euler(overrideRotation) * _projectile.transform.rotation;

		if (_projectile is Arrow)
		{
			Arrow arrow = (Arrow)_projectile;
			arrow.canBeGrabbed = false;
			arrow.isBeingHeld = true;
		}

		_projectile.transform.localScale = scaleWhileInHand;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Shoot(float time, Animator animator)
	{
		_shot = true;

        if (!string.IsNullOrEmpty(pullbackBoolBowAnimator))
        {
            _bowAnimator.SetBool(pullbackBoolBowAnimator, false);
            _bowAnimator.SetTrigger(fireTriggerBowAnimator);
			return;
        }
		
		if (tryMissFirstShot && _firstShot)
            GetCharacter(animator).TargetPlayer().TryToMissProjectile(_projectile, Vector3.forward * tryMissDistance + Vector3.up * tryMissHeight);

		Vector3 shootDir = animator.transform.forward;

		if ( _attachmentPoint != null )
			shootDir = _attachmentPoint.forward;

        if (_projectile.opt_gravity <= 0.2f) {

            if (aimAtPlayer)
            {
                var character = GetCharacter(animator);
                var dir = character.TargetPlayer().GetHoldTransform().position - animator.transform.position - animator.transform.up * 0.8f;
                dir.y += aimAtPlayerHeightOffset;
                shootDir = dir.normalized;
            }
            _projectile.ShootTowards(_projectile.transform.position, shootDir * shootForce);
        }
        else
        {
            _projectile.ShootTowards(animator.transform.position, CalculateLaunchVectorWithApex(animator, GetCharacter(animator).TargetPlayer().GetHoldTransform().position));
        }
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if (_shot== false && _spawned )
		{
			if (_projectile != null)
			{
				TalneRexManager.PoolManager.GameObjectDespawn(_projectile.transform);
			}
		}
	}

	// The velocity that carries the projectile from the animator to the target over an arc whose top is a quarter of the distance above the higher end.
	public Vector3 CalculateLaunchVectorWithApex(Animator animator, Vector3 target)
	{
		Vector3 start = animator.transform.position;
		float gravity = -Physics.gravity.y;
		float apex = Mathf.Max(start.y, target.y) + Vector3.Distance(start, target) * 0.25f;
		float upVelocity = Mathf.Sqrt(2f * gravity * (apex - start.y));
		float flightTime = upVelocity / gravity + Mathf.Sqrt(2f * (apex - target.y) / gravity);
		Vector3 across = target - start;
		across.y = 0f;
		return across / flightTime + Vector3.up * upVelocity;
	}
}
