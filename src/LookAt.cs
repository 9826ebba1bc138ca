/*
 * Each LateUpdate, in edit mode as well, turns this transform toward the main camera's horizontal
 * facing or directly away from target, either instantly or by slerp. While target is unset nothing
 * happens, even in camera mode.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
    public string sceneReference;
    public bool useMainCameraLookAt;
    public Transform target;
    public bool slerp;
    public float slerpSpeed;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        Quaternion rotGoal = Quaternion.identity;

        if (target != null)
        {
            if (useMainCameraLookAt && Camera.main != null)
            {
                Vector3 direction = Camera.main.transform.forward;
                direction.y = 0;
                rotGoal = Quaternion.LookRotation(direction);
            }
            else
            {
                // The direction runs from target to self, so forward faces away from the target.
                // Identical positions return early because they give no direction.
                Vector3 direction = transform.position - target.position;
                if (direction == Vector3.zero)
                    return;
                rotGoal = Quaternion.LookRotation(direction);
            }
        }
        else
        {
            return;
        }

        // Each frame the slerp covers slerpSpeed * deltaTime of the remaining angle; speed 5 at
        // 0.02 s frames gives a tenth.
        if (slerp)
            transform.rotation = Quaternion.Slerp(transform.rotation, rotGoal, slerpSpeed * Time.deltaTime);
        else
            transform.rotation = rotGoal;
    }
}
