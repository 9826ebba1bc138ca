/*
 * Tracks whether the player is inside this trigger and shows that state in the editor. Entering
 * sets the flag, then runs the base enter action. Exiting clears the flag without calling the base
 * action. Disabling clears the flag only when resetOnDisable is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalneRex.Puzzle
{
    public class PuzzleTriggerPlayer : TriggerOnlyByPlayer
    {
        public bool onStay = false;
        public bool resetOnDisable = false;
        public bool _isInTrigger = false;
        public BoxCollider _bc;

        public bool IsInTrigger{get{return _isInTrigger;}}
        
        public override void EnterTriggerAction()
        {
            _isInTrigger = true;
            base.EnterTriggerAction();
        }

        public override void ExitTriggerAction()
        {
            _isInTrigger = false;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            if (resetOnDisable)
            {
                _isInTrigger = false;
            }
        }

        public void OnDrawGizmos()
        {
            if (_bc != null) 
            {
                if (!_isInTrigger)
                    Gizmos.color = Color.yellow;
                else
                    Gizmos.color = Color.green;
                // The collider's local center and size are mapped into world space, so the wire
                // box follows the object's position and scale: yellow while the player is outside,
                // green while inside.
                Gizmos.DrawWireCube(
                    transform.TransformPoint(_bc.center),
                    transform.TransformVector(_bc.size));
            }
        }
    }
}
