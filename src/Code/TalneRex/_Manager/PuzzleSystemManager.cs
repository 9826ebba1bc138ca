/*
 * Keeps a registry of magnet puzzle pieces and drives fixed-step updates for the updating puzzle
 * pieces. The manager is reached through a static instance set in Init and cleared in Destroy.
 * FixedUpdate flags each piece before calling its InternalFixedUpdate. OnCheckpointReached stores
 * the player's current position and rotation as the main checkpoint under one fixed key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Manager
{
    public partial class PuzzleSystemManager : AbstractGameManager
    {
        public List<PuzzleDamageableObjectMagnet> _pdomList = new List<PuzzleDamageableObjectMagnet>();
        public List<PuzzleDamageableObjectMagnet> PdomList => _pdomList;

        public static PuzzleSystemManager _inst;
        public static bool Available { get { return _inst != null; } }
        public static PuzzleSystemManager Inst { get { return _inst; } }

        public override IEnumerator Init()
        {
            _inst = this;

            yield return null;
        }

        public override void Destroy()
        {
            _pdomList.Clear();
            // The static reference is cleared only when it points at this manager, so a newer
            // manager's reference survives this one's teardown.
            if (_inst == this)
                _inst = null;
        }

        // The puzzle pieces that update are managed here: each fixed step ticks them.
        public void FixedUpdate()
        {
            List<PuzzleDamageableObjectWithUpdate> pieces = puzzleSuccessHandler._puzzleDamageables;
            // Walking from the end means a piece that removes itself from the list during its own
            // update does not make another piece get skipped.
            for (int i = pieces.Count - 1; 0 <= i; --i)
            {
                pieces[i].InternalFixedUpdateCalled = true;
                pieces[i].InternalFixedUpdate();
            }
        }

        public void RegisterMagnet(PuzzleDamageableObjectMagnet inPdom)
        {
            // A duplicate registration logs an error and leaves the list unchanged.
            if(_pdomList.Contains(inPdom) == false)
                _pdomList.Add(inPdom);
            else
                Debug.LogError("List already contains this PDOM");
        }

        // A puzzle checkpoint: the player comes back to where it stands now.
        public void OnCheckpointReached()
        {
            // Without a player instance, no checkpoint is written.
            if (Player.Instance != null)
                CheckpointSystem.SetMainCheckpointData("PuzzleCheckpoint", Player.Instance.transform.position, Player.Instance.transform.rotation);
        }

        public void UnregisterMagnet(PuzzleDamageableObjectMagnet inPdom)
        {
            // Unregistering a magnet that is not in the list does nothing.
            if(_pdomList.Contains(inPdom))
                _pdomList.Remove(inPdom);
        }
    }
}
