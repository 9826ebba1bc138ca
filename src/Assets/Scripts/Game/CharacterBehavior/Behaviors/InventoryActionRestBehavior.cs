/*
 * Heals the player and refills stamina in repeating cycles while the rest state runs. _actualTime
 * builds up across updates, and each time it reaches the cycle length a heal is applied if HP is
 * below 99%. The timer then restarts whether or not a heal happened.
 */
using Kit;
using UnityEngine;

public class InventoryActionRestBehavior : FSMBehavior
{
    public Player _player;
    public float _fadeOutTime;
    public float _fadeWaitTime;
    public float _fadeInTime;
    public bool _wasGod;
    public bool _restApplied;

    public float _actualTime;

    public override void Init(Character inCharacter)
    {
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _wasGod = _player.isGod;
        _restApplied = false;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _actualTime += Time.deltaTime;
        // The cycle length is the fade-out time plus the fade-in time; for example, 1 and 0.5 give
        // a heal check every 1.5 seconds.
        var targetActionTime = _fadeOutTime + _fadeInTime;

        if (_actualTime >= targetActionTime && _player.hpRatio < 0.99f)
        {
            // for override greater than 0
            if (_player.hpOverride > 0)
            {
                // When an HP override is active, it is cleared via DoHealOverride(0), hpOverride
                // is set to 1, and HP is set to half of max rounded down, for example 37 for a
                // maxHp of 75.
                _player.rigidbodyExpanded.DoHealOverride(0, StatChangeData.Default);
                _player.hpOverride = 1;
                _player.SetHP(Mathf.FloorToInt(_player.maxHp * 0.5f));
            }
            else
            {
                _player.rigidbodyExpanded.DoHeal(_player.maxHp, StatChangeData.Default);
            }

            _player.CurrentStamina = _player.CacheMaxStamina;
        }
        if (_actualTime >= targetActionTime)
        {
            _actualTime = 0f;
            _restApplied = false;
        }
    }

    public override void FSMStyleExit()
    {
    }
}
