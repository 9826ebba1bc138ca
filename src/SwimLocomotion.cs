/*
 * Swimming locomotion state. Each update toggles the charge bar, may apply time slow, and snaps
 * run blends to -2, 0 or 2 per axis before writing them to the animator with damping. It also
 * tracks movement for stamina regain and returns to land locomotion once swimCurrent reaches zero.
 * Each move applies root motion and scales turn and forward rates from the desired motor
 * direction, and exit hides the charge bar.
 */
using UnityEngine;

public class SwimLocomotion : FSMBehavior
{
    public Player _player;

    public float _targetAxisX;
    public float _targetAxisY;

    public UIManager _uiManager;

    public bool _regainStamina;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _uiManager = UIManager.instance;

        _regainStamina = true;

        _player.SetAnimatorInfo(Player.AnimatorInfo.Locmotion);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _uiManager.ToggleChargeBar(_player.actionIndex == (int)Player.ActionMapType.TimeSlow && RadialMenu.instance.valueSet
            || ControllerManagerV2.instance.joystickMode == ControllerManagerV2.JoystickMode.TimeSlow);

        if (_player.actionIndex == (int)Player.ActionMapType.TimeSlow
        && RadialMenu.instance.valueSet && _player.swimTimeSlowLocomotion != null)
        {
            _player.UseTimeSlow(6f, 0.25f);
        }

        // Blends beyond ±0.25 map to ±2 and anything between to 0; for example, 0.3 gives 2, -0.1
        // gives 0 and -0.5 gives -2.
        _targetAxisX = _player.runHorizontalBlend > 0.25f ? 2f : (_player.runHorizontalBlend < -0.25f ? -2 : 0);
        _targetAxisY = _player.runForwardBlend > 0.25f ? 2f : (_player.runForwardBlend < -0.25f ? -2 : 0);

        _player._desireMotorTurnDirection.x = 0f;
        _player._desireMotorTurnDirection.y = _player.desireMotorTurnDirection.y;

        if (_player.desireMotorTurnDirection.x > 0f && _targetAxisX < 0)
        {
            _player.AddMotorTurnRate(Player.MotorTurnRateType.Fall, 0f);
        }
        else if (_player.desireMotorTurnDirection.x < 0f && _targetAxisX > 0)
        {
            _player.AddMotorTurnRate(Player.MotorTurnRateType.Fall, 0f);
        }

        animator.SetFloat(_player.animKeyRunHorizontal, _targetAxisX, 0.1f, Time.deltaTime);
        animator.SetFloat(_player.animKeyRunForward, _targetAxisY, 0.1f, Time.deltaTime);

        // Set before the transition check so it stays current even while the animator is blending.
        _player.isActionHolding = (_targetAxisX != 0f || _targetAxisY != 0f);

        // During a transition the stamina delay update and the swimCurrent exit check are both
        // skipped.
        if (animator.IsInTransition(layerIndex))
        {
            return;
        }

        if (_player.isActionHolding)
        {
            // _regainStamina records which delay was last written, so each delay is assigned once
            // per change of movement state rather than every frame.
            if (_regainStamina)
            {
                _regainStamina = false;
                _player.numberStamina.staminaRegainDelay = Player.StaminaUseDelay.SwimMovement;
            }
        }
        else
        {
            if (_regainStamina == false)
            {
                _regainStamina = true;
                _player.numberStamina.staminaRegainDelay = Player.StaminaUseDelay.None;
            }
        }

        if (_player.swimCurrent <= 0)
        {
            _player.TransistionToLocomotion();
        }
    }

    public override void FSMStyleExit()
    {
        _uiManager.ToggleChargeBar(isUsing: false);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.UpdateMotorTurnRates();

        _player.locomotion.MoveWithRootMotion(animator.deltaPosition);

        if (_player.desireMotorTurnDirection.x != 0f)
        {
            _player.locomotion.AddTurnRateMultiplier(_player.desireMotorTurnDirection.x);
        }

        if (_player.desireMotorTurnDirection.y != 0f)
        {
            // With linearizeSwimAcceleration on, any nonzero input gives a forward multiplier of 1
            // instead of the input's own value.
            if (_player.linearizeSwimAcceleration)
            {
                _player.locomotion.AddForwardRateMultiplier(1f);
            }
            else
            {
                _player.locomotion.AddForwardRateMultiplier(_player.desireMotorTurnDirection.y);
            }
        }
    }
}
