/*
 * Stumble state driven by a desired local push stored on the player. On entry, and whenever that
 * push changes during a move, each axis is snapped to +1 or -1 and sent to the player's motion and
 * the animator's stumble floats. A change also restarts the current stumble action. Between
 * changes, each move points the locomotion rotate direction from the model's rotation and the
 * active motion flag. The rotate-rate override is on from entry until exit.
 */
using TalneRex;
using System.Collections.Generic;
using UnityEngine;

public class StumbleBehavior : FSMBehavior
{
    [Tooltip("animator parameter for stumble in x axis")]
    public AnimatorParameter animParameterStumbleX;

    [Tooltip("animator parameter for stumble in y axis")]
    public AnimatorParameter animParameterStumbleY;

    public PoolNames.MasterAudioSound stumblePlayerVO;

    public Player _player;

    // push to go right then left, joystick go forward then backward
    public Vector2 _currentLocalPush;
    public Vector2 _targetLocalPush;

    public AnimatorAction _nextAction;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _targetLocalPush.x = _player.m_desiredLocalPush.x;
        _targetLocalPush.y = _player.m_desiredLocalPush.y;

        // Uses the sign of the difference from the target, not of the target itself. A current of
        // 0 gives -1 against a target of 0.5 and +1 against -0.5; equal values give +1.
        _currentLocalPush.x = (_currentLocalPush.x - _targetLocalPush.x) >= 0 ? 1f : -1;
        _currentLocalPush.y = (_currentLocalPush.y - _targetLocalPush.y) >= 0 ? 1f : -1;

        _player.UpdateMotionFromPush(_currentLocalPush.x, _currentLocalPush.y);

        animator.SetFloat(_player.animKeyStumbleX, _currentLocalPush.x);
        animator.SetFloat(_player.animKeyStumbleY, _currentLocalPush.y);

        _player.locomotion.overrideRotateRate = true;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.locomotion.overrideRotateRate = false;
    }

    public override void FSMStyleExit()
    {
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Vector2 inequality compares approximately, so tiny changes in the desired push are not
        // treated as a change.
        if (_targetLocalPush != _player.m_desiredLocalPush)
        {
            _targetLocalPush.x = _player.m_desiredLocalPush.x;
            _targetLocalPush.y = _player.m_desiredLocalPush.y;

            _currentLocalPush.x = (_currentLocalPush.x - _targetLocalPush.x) >= 0 ? 1f : -1;
            _currentLocalPush.y = (_currentLocalPush.y - _targetLocalPush.y) >= 0 ? 1f : -1;

            _player.UpdateMotionFromPush(_currentLocalPush.x, _currentLocalPush.y);

            animator.SetFloat(_player.animKeyStumbleX, _currentLocalPush.x);
            animator.SetFloat(_player.animKeyStumbleY, _currentLocalPush.y);

            // The return that follows keeps this move frame from also setting a rotate direction.
            _player.TransitionToAction(_player.GetCurrentStumbleAction());
            _player.SetStumbleStateInfo(animator, new KeyValuePair<float, float>());
            return;
        }

        // Forward motion keeps the model's facing, right and left add 90 and -90 degrees of yaw,
        // and any other case turns 180 degrees.
        var targetRotation = _player.model.rotation;

        if (_player.isUsingForwardMotion)
        {
            targetRotation *= Quaternion.identity;
        }
        else if (_player.isUsingRightMotion)
        {
            targetRotation *= Quaternion.Euler(0, 90f, 0);
        }
        else if (_player.isUsingLeftMotion)
        {
            targetRotation *= Quaternion.Euler(0, -90f, 0);
        }
        else
        {
            targetRotation *= Quaternion.Euler(0, 180f, 0);
        }

        _player.locomotion._rotateDirection = targetRotation * Vector3.forward;
    }

    public void OffBalanceStumble()
    {
        _targetLocalPush.x = _currentLocalPush.x == 1f ? -1f : 1;
        _targetLocalPush.y = _currentLocalPush.y == 1f ? -1f : 1;

        _player.TransitionToAction(_player.GetCurrentStumbleAction());
        _player.TransistionToLocomotion(false);
    }
}
