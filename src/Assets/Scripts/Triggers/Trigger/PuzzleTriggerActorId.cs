using UnityEngine;
using TalneRex.Utility;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// A puzzle trigger that can be complete by other scripts
    /// Triggers are one time
    /// </summary>
    public class PuzzleTriggerActorId : MonoBehaviour
    {
        /// <summary>
        /// Need to hold Id instead of chest going to be destroyed and not coming back
        /// </summary>
        public string actorId;

        /// <summary>
        /// Once _finished is set, enter and exit events no longer touch _success, so
        /// SetInstantSuccess cannot be undone by actors moving.
        /// </summary>
        public bool _finished;
        public bool _success;
        public Actor _actor;

        public bool Success { get { return _success; } }

        public void SetInstantSuccess()
        {
            _finished = true;
            _success = true;
        }

        #region Two Way Trigger Calls

        /// <summary>
        /// Checks if the player is in the trigger
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            if(_finished)
                return;

            

            // GetComponentInParent lets a hit on any child collider of the actor count. _actor is
            // overwritten on every entry, even by an actor whose id does not match.
            _actor = other.GetComponentInParent<Actor>();

            // Matching is by staticDataID, so any actor sharing the id satisfies the trigger.
            if (_actor == null || _actor.staticDataID != actorId)
                return;

            _success = true;
        }


        /// <summary>
        /// Checks if the player leave the trigger
        /// </summary>
        /// <param name="other"></param>
        public void OnTriggerExit(Collider other)
        {
            if (_finished)
                return;

            Actor exitingActor = other.GetComponentInParent<Actor>();

            // Only a matching actor leaving clears success. Nothing is counted, so with two
            // matching actors inside, the first to leave clears it.
            if (exitingActor == null)
                return;

            if (exitingActor.staticDataID != actorId)
                return;

            _success = false;
        }


        public void Update()
        {

        }
        #endregion


        #region Editor Methods For Tests
        public void OnDrawGizmos()
        {
        }
        #endregion
    }
}
