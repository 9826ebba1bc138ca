/*
 * Drops pooled objects from above the targeted player at set points of an animator state. Each
 * FallingObject fires at most once per entry: OnStateEnter clears its isDone flag. Once the
 * normalized time reaches an entry's threshold, OnStateUpdate picks a point near the player and
 * nudges it clear of nearby colliders. It then raycasts down to find the ground and spawns the
 * object at that x and z, but at a height above the player.
 */
using System;
using UnityEngine;

public class SpawnFallingEffectAroundPlayerBehavior : BaseBehavior
{
    [Serializable]
    public class FallingObject
    {
        [Range(0, 1)] public float normalizedTime = .5f;
        public PoolNames.PoolManagerObj spawnObject;
        public float sphereCheckRadiusForStart = 0;
        public float randomRadiusFromPlayer = 1f;
        public float startHeightFromPlayer = 100;

        [Tooltip("Use the players velocity in the x and z directions to lead where the ice will fall.")]
        public bool leadPlayer = false;

        [Tooltip("Lead amount, 0 will drop where the player is, 2 is twice the velcity of the player in front.")]
        [Range(0, 2)]public float leadAmount = 0;

        /// <summary>
        /// Per-entry fired flag. It is cleared on state entry and set before the ground raycast, so
        /// a missed raycast does not retry.
        /// </summary>
        public bool isDone = false;
    };
    
    public FallingObject[] fallingObjects;

    /// <summary>
    /// Taken from the character's target the first time it is needed, then kept for later entries.
    /// </summary>
    public Player _player;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        if (layerIndex < 0)
            return;

        for (int i = 0; i < fallingObjects.Length; ++i)
            fallingObjects[i].isDone = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        var normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);

        for (int i = 0; i < fallingObjects.Length; ++i)
        {
            var toSpawn = fallingObjects[i];

            if (toSpawn.isDone)
                continue;

            if (normalizedTime >= toSpawn.normalizedTime)
            {
                if (_player == null)
                    _player = GetCharacter(animator).TargetPlayer();

                if (_player == null)
                {
                    // With no player to target, the entry is marked done and skipped.
                    toSpawn.isDone = true;
                    continue;
                }

                var player = _player;
                // Random scatter is used only when the player is grounded or falling and the
                // radius is at least 0.1.
                var randomTowardsPlayer = (player.isGrounded || player.IsFalling()) && toSpawn.randomRadiusFromPlayer >= 0.1f;
                // When climbing upward, the drop height is measured from the climbing attach
                // point; otherwise from the player's center, e.g. center y 3 and height 100 gives
                // y 103.
                var topPos = player.InClimb && player.m_climbDirection == ClimbDirection.Up
                    ? player.GetClimbingAttachPoint().position + Vector3.up * toSpawn.startHeightFromPlayer
                    : player.GetCenter() + Vector3.up * toSpawn.startHeightFromPlayer;
                var groundedPos = randomTowardsPlayer
                    ? player.transform.position + UnityEngine.Random.insideUnitSphere * toSpawn.randomRadiusFromPlayer
                    : player.transform.position;

                // Only horizontal velocity leads: velocity (4, -2, 0) with leadAmount 0.5 moves
                // the point 2 along x.
                if (toSpawn.leadPlayer)
                    groundedPos += Vector3.Scale(new Vector3(1f, 0f, 1f),
                        player.velocity) * toSpawn.leadAmount;

                //If the player is climbing towards the bottom or is no longer on the ground, we will just guess the fall position below the player.
                if (player.InClimb && player.m_climbDirection == ClimbDirection.Down ||
                    player.isGrounded == false)
                {
                    // Takes the first hit within 100 units below the player's center that is
                    // neither a trigger nor part of a Character. With no such hit, the earlier
                    // guess stays.
                    foreach (var hit in Physics.RaycastAll(player.GetCenter(), Vector3.down, 100,
                        GameData.Instance.GetCombatLayerMask()))
                    {
                        if (!hit.collider.isTrigger && hit.collider.GetComponentInParent<Character>() == null)
                        {
                            groundedPos = hit.point;
                            break;
                        }
                    }
                }
                

                var randomPosition = groundedPos;
                var layerMask = GameData.Instance.GetCombatLayerMask();
            
                int attempt = 100;
                Vector3 foundPosition = randomPosition;
                // Makes up to 100 tries while the sphere overlaps something. Each try is a fresh
                // point at most 0.25 from the start, measured horizontally, so tries do not drift
                // further out. If every try overlaps, the last one is used.
                while (toSpawn.sphereCheckRadiusForStart > 0 && Physics.CheckSphere(foundPosition, toSpawn.sphereCheckRadiusForStart, layerMask) && attempt > 0)
                {
                    var direction = UnityEngine.Random.onUnitSphere;
                    direction.y = 0;
                    foundPosition = randomPosition + direction * 0.25f;
                    attempt--;
                }

                toSpawn.isDone = true;


                //We do a raycast to attempt to find the ground
                {
                    bool found = false;
                    foreach (var hit in Physics.RaycastAll(foundPosition, Vector3.down, 100, layerMask))
                    {
                        if (!hit.collider.isTrigger && hit.collider.GetComponentInParent<Character>() == null)
                        {
                            foundPosition = hit.point;
                            // Placed 0.08 above the hit surface.
                            foundPosition.y += 0.08f;
                            found = true;
                            break;
                        }
                    }
                    
                    //If we weren't able to find a ground using RayCast we better be done
                    if (found == false)
                        continue;
                }

                // Only x and z come from the ground search; the height is the drop height computed
                // above.
                Level.SpawnObj(toSpawn.spawnObject,
                    new Vector3(foundPosition.x, topPos.y, foundPosition.z), Quaternion.identity);

            }
        }
    }
}
