/*
 * Drives the hop-over state for a Player. Enter binds the transform curve, locks the hand
 * effectors and sets the slope limit. Each update copies the hand targets set through the
 * write-only properties into the player, and Exit unlocks and clears them. On exit, if the ground
 * under the player is steeper than the player's slide angle, a master-filtered force is added with
 * delayNoControlSlideOnFinish as its duration argument.
 */
using Kit;
using UnityEngine;

public class HopOverBehavior : FSMBehavior
{
    /// <summary>
    /// Write-only. The value reaches the player only on the next FSMStyleUpdate.
    /// </summary>
    public EffectorAction.TargetDetail LeftHandTarget
    {
        set => _leftHandTarget = value;
    }

    public EffectorAction.TargetDetail RightHandTarget
    {
        set => _rightHandTarget = value;
    }

    public EffectorAction.TargetDetail _leftHandTarget;
    public EffectorAction.TargetDetail _rightHandTarget;
    [Tooltip("Curves ID we want to apply to player transform")]
    public string transformCurveID;
    public Player _player;
    public EffectorCurve _transformCurve;

    #region Variables
    public EffectorAction.TargetDetail _usingLeftHand;
    public EffectorAction.TargetDetail _usingRightHand;

    [Tooltip("Delay the NoControlSlide after hop up, so the player doesn't hop up and immediately slide down.")]
    public float delayNoControlSlideOnFinish;
    #endregion

    #region Overriden Funcitons
    public override void Init(Character inCharacter)
	{
		base.Init(inCharacter);

		_player = inCharacter as Player;

		// Adds a new AnimCurveCollect component on each Init call, so Init is expected to run
		// once.
		_transformCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), transformCurveID);
	}

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_transformCurve.animCurveCollect.Setup(animator, transformCurveID);

		_player.SetIgnoreAndLockHandEffector();
        _player.layoutDetail.enableHeadEffectorGroup = true;
        _player.layoutDetail.enableHeadDirectionWeight = false;

		// Enter and Exit make the same call with the same arguments.
		_player.colliderExpanded.SetSlopeLimit(90f, 5);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        _player.LeftHandTargetDetail = _leftHandTarget;
        _player.rightHandTargetDetail = _rightHandTarget;
	}
    
    public override void FSMStyleExit()
    {
        _player.SetIgnoreAndLockHandEffector(false, false);

        _player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
        _player.rightHandTargetDetail = new EffectorAction.TargetDetail();

        _player.colliderExpanded.SetSlopeLimit(90f, 5);

        // Angle between the ground normal and character up. Flat ground gives 0 degrees, while a
        // 40-degree slope exceeds a slideAngle of 35 and triggers the delay.
        var terrainAngleY = Vector3.Angle(_player.colliderExpanded.NormalOnGround(), _player.characterCore.up);

        //we don't need to wall slide when falling from short walls, only allow this functionality
        //if the angle is greater than the slope of the normal standing surface
        if (terrainAngleY > _player.slideAngle)
        {
            _player.rigidbodyExpanded.AddMasterFilteredForce(Vector3.zero, delayNoControlSlideOnFinish);
        }
    }
    #endregion
}
