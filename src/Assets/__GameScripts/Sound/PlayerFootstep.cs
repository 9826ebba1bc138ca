/*
 * Chooses and plays the player's footstep on each contact. SetupFootstepAction reads the surface
 * and snow depth from MapManager.MGR and clamps the player's speed and health ratio;
 * PlayerFootstepAction walks the footsteps array and hands the first entry whose thresholds fit to
 * the base FootstepAction.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;

public class PlayerFootstep : TriggeredFootstep
{
    #region items
    [Tooltip("The volume of the footstep based on speed of the player. x = lowest speed, y = highest speed, z = lowest volume, w = highest volume")]
    public Vector4 speedVolumeThreshold;
    public PlayerFootstepContainer[] footsteps;
    public Character character;
    public bool modifyVibration;
    public bool rightFootVibration;
    #endregion

    public Player _player;
    public bool useAsPlayer;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        // _player must be found here; the footstep methods read it without a null check.
        GameObject player = PersistentUIManager.Instance.GetCurrentPlayerGameObject;
        if (player != null)
        {
            _player = player.GetComponentInParent<Player>();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SetupFootstepAction(Collider col)
    {
        if (MapManager.MGR == null)
            return;
        // Deep snow with a snow surface under this transform skips the collider lookup and goes
        // straight to the snow entry, indexed by the enum value, at full volume. Health is clamped
        // to 0.4–1, so an hpRatio of 0.2 counts as 0.4.
        if (MapManager.MGR.InDeepSnow(transform.position))
        {
            if (MapManager.MGR.GetSurfaceType(transform.position) == GroundSurfaceType.Snow)
            {
                PlayerFootstepAction(footsteps[(int)GroundSurfaceType.Snow].type, GroundSurfaceType.Snow, MapManager.MGR.GetSnowDepth(), Mathf.Clamp(_player.velocity.magnitude, 0.1f, 10), Mathf.Clamp((_player.hpRatio), 0.4f, 1), 1);
                return;
            }
        }

        // The match value comes from the touched collider's position, while the surface compared
        // by surface-sensitive entries comes from this transform's position.
        var m = MapManager.MGR.GetSurfaceType(col.transform.position);
        if (m != GroundSurfaceType.None)
        {
            var s = MapManager.MGR.GetSurfaceType(transform.position);
            var snowDepth = MapManager.MGR.GetSnowDepth();
            var speed = Mathf.Clamp(_player.velocity.magnitude, 0.1f, 10);
            var health = Mathf.Clamp((_player.hpRatio), 0.4f, 1);
            var volume = 1f;
            PlayerFootstepAction(m, s, snowDepth, speed, health, volume);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool PlayerFootstepAction(GroundSurfaceType inMatch, GroundSurfaceType inSurface, float inSnowDepth, float inSpeed, float inHealthNormalized, float inVolume)
    {
        // The match value only guards the index: it must fall inside the array and point at a
        // non-null entry, or the method returns without playing.
        if (footsteps.Length - 1 >= (int)inMatch)
        {
            if (footsteps[(int)inMatch] == null)
                return false;
            // Entries are tested in array order and the first fit plays and returns false, so
            // specific entries must come earlier. Speed is checked against
            // _player.VelocityNormalized; surface-sensitive entries also need the same surface and
            // a snow depth in range, others only health in range.
            if (inVolume > 0)
                for (int i = 0; i < footsteps.Length; i++)
                {
                    var item = footsteps[i];
                    if (WithinThreshold(item.speed, _player.VelocityNormalized))
                        if (item.surfaceSensitive)
                        {
                            if (item.type == inSurface)
                            {
                                if (WithinThreshold(item.snowDepth, inSnowDepth))
                                {
                                    if (WithinThreshold(item.health, inHealthNormalized))
                                    {
                                        FootstepAction(item, 0, null, inVolume, useAsPlayer, modifyVibration, rightFootVibration);
                                        return false;
                                    }
                                }

                            }
                        }
                        else
                        {
                            if (WithinThreshold(item.health, inHealthNormalized))
                            {
                                FootstepAction(item, 0, null, inVolume, useAsPlayer, modifyVibration, rightFootVibration);
                                return false;
                            }
                        }
                }
        }
        // True means no entry played.
        return true;
    }

    public static bool WithinThreshold(Vector2 inRange, float inValue)
    {
        // Both ends are inclusive: (0.4, 1) accepts 0.4 and 1, and a range with x above y accepts
        // nothing.
        return inValue >= inRange.x && inValue <= inRange.y;
    }

    [Serializable]
    public class PlayerFootstepContainer : TriggeredFootstepContainer
    {
        [Header("Player Thresholds")]
        public Vector2 snowDepth;
        public Vector2 speed;
        public Vector2 health;
        [Tooltip("Only plays on its surface type")]
        public bool surfaceSensitive;
    }
}
