/*
 * Keeps this transform at a fixed offset from a target on the selected axes. Init needs target set
 * and records the offset as target minus self. It runs in Start, or only through ManualInit when
 * both manualInit and init are true. LateUpdate moves nothing until Init has run.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
[ExecuteInEditMode]
public class FollowPositionOffset : MonoBehaviour
{
    public Transform target;
    public Vector3 offsetVector;
    public bool xAxis;
    public bool yAxis;
    public bool zAxis;
    public bool manualInit;
    public bool init;
    public bool _hasInit;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (!manualInit)
            Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ManualInit()
    {
        if (manualInit && init)
            Init();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        offsetVector = target.position - transform.position;
        _hasInit = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // Outside play mode the offset is recomputed from the current placement every frame, so
        // applying it leaves the object where it is. Example: target at x 5 and self at x 2 give
        // an offset of 3; the target moving to 8 then puts self at 5.
        if (Application.isEditor && !Application.isPlaying)
        {
            if (target != null)
                offsetVector = target.position - transform.position;
        }

        if (!_hasInit) return;
        
        if (target != null)
        {
            var targetPos = target.position - offsetVector;
            transform.position = new Vector3
            {
                x = xAxis ? targetPos.x : transform.position.x,
                y = yAxis ? targetPos.y : transform.position.y, 
                z = zAxis ? targetPos.z : transform.position.z,
            };
        }
    }
    
}
