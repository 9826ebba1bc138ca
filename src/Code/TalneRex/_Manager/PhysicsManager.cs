/*
 * Batches raycast commands for registered targeted projectiles across two frame phases. Update
 * asks each projectile, up to 128 of them, for a RaycastCommand and stores it in a persistent
 * native array. LateUpdate hands each stored command back through FinishRaycast, then pushes it
 * onto a stack. The next Update pops commands from that stack and passes them to GetCommands for
 * reuse. _commandCalled links the two phases, so LateUpdate acts only after an Update that filled
 * commands. The native array lives until OnDestroy disposes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Collections;

namespace TalneRex.Manager
{
    public class PhysicsManager : MonoBehaviour
    {
        public const int MaxTargetedProjectile = 128;
        public static PhysicsManager _instance;
        public static PhysicsManager Inst => _instance;
        public static bool Available => _instance != null;
        public bool _commandCalled = false;

        public  Stack<RaycastCommand> _recycleRaycastCommands = new Stack<RaycastCommand>();
        public List<TargetedProjectile> _targetedPorjectiles;

        public int _targetedPorjectileCommandCount = 0;
        public NativeArray<RaycastCommand> _targetedPorjectileCommands = new NativeArray<RaycastCommand>(MaxTargetedProjectile, Allocator.Persistent);
        
        public void Register(TargetedProjectile inTargetedProjectile)
        {
            if(_targetedPorjectiles == null)
                _targetedPorjectiles = new List<TargetedProjectile>();

            // Registering the same projectile twice has no effect.
            if(_targetedPorjectiles.Contains(inTargetedProjectile) == false)
            {
                _targetedPorjectiles.Add(inTargetedProjectile);
                Debug.Log("Projectile count = " + _targetedPorjectiles.Count);
            }
        }

        public void Unregister(TargetedProjectile inTargetedProjectile)
        {
            if(_targetedPorjectiles != null && _targetedPorjectiles.Contains(inTargetedProjectile))
            {
                _targetedPorjectiles.Remove(inTargetedProjectile);
            }
        }

        public void Awake()
        {
            // Only the first instance to wake becomes the static one. Later instances leave it
            // unchanged.
            if(_instance == null)
            {
                _instance = this;
            }
        }

        public void OnDestroy()
        {
            if(_targetedPorjectileCommands.IsCreated)
                _targetedPorjectileCommands.Dispose();
        }

        public void Update()
        {
            if(_targetedPorjectiles != null && _targetedPorjectiles.Count > 0)
            {
                // The count is capped at the array size. For example, with 200 registered
                // projectiles, only list entries 0 to 127 get commands this frame.
                _targetedPorjectileCommandCount = Mathf.Min(_targetedPorjectiles.Count, MaxTargetedProjectile);
                for (int i = 0; i < _targetedPorjectileCommandCount; i++)
                {
                    // A command recycled in an earlier LateUpdate is reused when one is available.
                    // Otherwise the projectile builds a fresh one.
                    if(_recycleRaycastCommands.TryPop(out var recycled))
                    {
                        _targetedPorjectileCommands[i] = _targetedPorjectiles[i].GetCommands(recycled);
                    }
                    else
                    {
                        _targetedPorjectileCommands[i] = _targetedPorjectiles[i].GetCommands();
                    }
                }
                
                _commandCalled = true;
            }
        }

        public void LateUpdate()
        {
            if(_commandCalled)
            {
                //arrow raycasting finish
                for (int i = 0; i < _targetedPorjectileCommandCount; i++)
                {
                    // A null entry is skipped, and its command is not pushed back for reuse.
                    if(_targetedPorjectiles[i] == null)
                    {
                        continue;
                    }

                    _targetedPorjectiles[i].FinishRaycast(_targetedPorjectileCommands[i]);
                    _recycleRaycastCommands.Push(_targetedPorjectileCommands[i]);
                }

                _commandCalled = false;
            }
        }
    }
}
