/*
 * Each frame, measures the player against this enemy's transform and sets read-only flags.
 * Distance tests decide melee range and a lost player, and angle tests decide who faces whom. A
 * velocity is estimated from the player's position change since the last frame, and the player's
 * state decides aiming, swinging, climbing and gliding. With no player or a dead player, all flags
 * clear, HasLostPlayer is set, and the position history is dropped.
 */
using UnityEngine;

namespace TalneRex.AI
{
    // Reads what the player is doing relative to this enemy, once per frame, for the enemy's behaviour tree conditions.
    public class EnemyTactics : MonoBehaviour
    {
        [Tooltip("Within this distance the player counts as in melee range")]
        public float meleeRange = 3f;
        [Tooltip("Within this angle from our forward we are facing the player")]
        public float facingAngle = 30f;
        [Tooltip("Within this angle from the player's forward the player is aiming or swinging at us")]
        public float playerFacingAngle = 20f;
        [Tooltip("Player speed (meter per second) towards us that counts as running at us")]
        public float runningSpeed = 3f;
        [Tooltip("Beyond this distance we have lost the player")]
        public float lostPlayerDistance = 40f;

        public Vector3 _lastPlayerPosition;
        public bool _hasLastPosition;
        public Vector3 _playerVelocity;

        public bool IsFacingPlayer { get; private set; }
        /// <summary>
        /// Starts true, so the enemy counts as having lost the player before its first Update.
        /// </summary>
        public bool HasLostPlayer { get; private set; } = true;
        public bool IsPlayerAimingAtMe { get; private set; }
        public bool IsPlayerSwingingAtMe { get; private set; }
        public bool IsPlayerRunningAtMe { get; private set; }
        public bool IsPlayerClimbingOutOfMeleeRange { get; private set; }
        public bool IsPlayerGlidingOutOfMeleeRange { get; private set; }

        public void Update()
        {
            Player player = Player.Instance;
            if (player == null || player.IsDead)
            {
                IsFacingPlayer = IsPlayerAimingAtMe = IsPlayerSwingingAtMe = IsPlayerRunningAtMe = false;
                IsPlayerClimbingOutOfMeleeRange = IsPlayerGlidingOutOfMeleeRange = false;
                HasLostPlayer = true;
                // Dropping the last position keeps the next frame from computing a velocity across
                // the time without a player.
                _hasLastPosition = false;
                return;
            }

            Vector3 playerPosition = player.transform.position;
            // A zero deltaTime skips the divide, and the velocity keeps its last value. For
            // example, moving 0.1 m in 0.02 s gives 5 m/s.
            if (_hasLastPosition && Time.deltaTime > 0f)
                _playerVelocity = (playerPosition - _lastPlayerPosition) / Time.deltaTime;
            _lastPlayerPosition = playerPosition;
            _hasLastPosition = true;

            Vector3 toPlayer = playerPosition - transform.position;
            float distance = toPlayer.magnitude;
            // The flat vector drops height, so the enemy's facing test ignores whether the player
            // is above or below.
            Vector3 flatToPlayer = new Vector3(toPlayer.x, 0f, toPlayer.z);
            // The player faces this enemy when the player's forward lies within playerFacingAngle
            // of -toPlayer, the direction from player to enemy; height counts in this test.
            bool playerFacesMe = Vector3.Angle(player.transform.forward, -toPlayer) <= playerFacingAngle;
            bool outOfMelee = distance > meleeRange;

            HasLostPlayer = distance > lostPlayerDistance;
            IsFacingPlayer = flatToPlayer.sqrMagnitude > 0f && Vector3.Angle(transform.forward, flatToPlayer) <= facingAngle;
            IsPlayerAimingAtMe = player.State == PlayerStateType.Range && playerFacesMe;
            IsPlayerSwingingAtMe = player.State == PlayerStateType.Melee && playerFacesMe && !outOfMelee;
            // Velocity is projected on the unit vector from player to enemy. For example, 5 m/s
            // straight at the enemy gives 5, which meets runningSpeed 3, while moving away gives a
            // negative value. Checking distance > 0 avoids dividing by zero.
            IsPlayerRunningAtMe = distance > 0f && Vector3.Dot(_playerVelocity, -toPlayer / distance) >= runningSpeed;
            IsPlayerClimbingOutOfMeleeRange = player.State == PlayerStateType.Climbing && outOfMelee;
            // Any airborne state other than climbing counts as gliding outside melee range, so a
            // jump or a fall counts too.
            IsPlayerGlidingOutOfMeleeRange = !player.state.onGround && player.State != PlayerStateType.Climbing && outOfMelee;
        }
    }
}
