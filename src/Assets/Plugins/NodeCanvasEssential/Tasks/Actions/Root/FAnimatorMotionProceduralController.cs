using NodeCanvas.Framework;
using UnityEngine;

namespace FIMSpace
{
    // Steers a root-motion animator: where to walk next on the way to a target, and the Move/Turn values that take it there.
    public class FAnimatorMotionProceduralController : MonoBehaviour
    {
        [Tooltip("The distance for considering the path's end reached.")]
        public float reachDistance = 0.5f;
        [Tooltip("The point the body walks toward now.")]
        public Vector3 posInput;

        // The signed angle, on the ground plane, from the body's forward to the point; the full turn is 180 degrees.
        public float GetTurnAngle(Vector3 inPosition)
        {
            Vector3 toPoint = inPosition - transform.position;
            toPoint.y = 0f;
            return toPoint.sqrMagnitude < 0.0001f ? 0f : Vector3.SignedAngle(Vector3.ProjectOnPlane(transform.forward, Vector3.up), toPoint, Vector3.up);
        }

        public float GetAnimatorTurnByProjection(Vector3 inPosition, float inMaxTurnDegree)
        {
            return Mathf.Clamp(GetTurnAngle(inPosition) / Mathf.Max(inMaxTurnDegree, 0.01f), -1f, 1f);
        }

        // The move value shrinks toward scaleOnTurn of the speed as the turn reaches a full turn, never below the minimum.
        public float GetAnimatorMovementLerp(Vector3 inPosition, float inSpeed, float inScaleOnTurn, float inMinimum)
        {
            float turn = Mathf.Abs(GetTurnAngle(inPosition)) / 180f;
            return Mathf.Max(inMinimum, inSpeed * Mathf.Lerp(1f, inScaleOnTurn, turn));
        }

        // True while the target is still to be walked to; the point to walk toward goes to posInput and the target position.
        public bool GetPathProject(Vector3 inTarget, ref BBParameter<Vector3> ioTargetPosition)
        {
            Vector3 offset = inTarget - transform.position;
            offset.y = 0f;
            if (offset.magnitude <= reachDistance)
                return false;
            posInput = inTarget;
            ioTargetPosition.value = inTarget;
            return true;
        }
    }
}
