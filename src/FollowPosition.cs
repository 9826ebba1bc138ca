/*
 * Each LateUpdate moves this transform toward a target's position on the chosen axes, either by
 * snapping or by easing. The target is either assigned directly or found once in Start as the
 * first active Transform named targetName. With waitForEndOfFrame set, the move is applied after
 * rendering, from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[ExecuteInEditMode]
public class FollowPosition : MonoBehaviour
{
    public bool executeInEditMode;
    public bool followX;
    public bool followY;
    public bool followZ;
    public Transform target;
    public string targetSceneReference;
    public bool smooth;
    public float smoothTime;

    public Vector3 _velocity;
    public bool findTarget;
    public string targetName;

    public bool waitForEndOfFrame;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (findTarget)
        {
            var transforms = FindObjectsOfType<Transform>();
            for (var i = 0; i < transforms.Length; i++)
            {
                var candidate = transforms[i];
                if (candidate.name == targetName)
                {
                    target = candidate;
                    break;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (waitForEndOfFrame)
        {
            // A new coroutine starts on every frame, and each one does a single update.
            StartCoroutine(WaitForEndOfFrame());
        }
        else
        {
            UpdatePosition();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        UpdatePosition();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePosition()
    {
        // In the editor outside play mode, updates run only when executeInEditMode is set, even
        // though the component runs in edit mode.
        if (Application.isEditor && !Application.isPlaying && !executeInEditMode)
            return;


        if (target != null)
        {
            var distanceToTarget = Vector3.Distance(transform.position, target.position);
            // The 0.2 threshold uses the full 3D distance, including axes that are not followed.
            // Beyond it, t = smoothTime * 60 * deltaTime: smoothTime 0.1 closes a tenth of the gap
            // per frame at 60 fps and a fifth at 30 fps, and Lerp clamps t at one. Closer than
            // 0.2, the position snaps.
            if (smooth && distanceToTarget > 0.2f)
            {
                var targetPos = target.position;
                transform.position = Vector3.Lerp(transform.position,
                    new Vector3(followX ? targetPos.x : transform.position.x,
                        followY ? targetPos.y : transform.position.y,
                        followZ ? targetPos.z : transform.position.z), smoothTime * (60f * Time.deltaTime));
            }
            else
            {
                var targetPos = target.position;
                transform.position = new Vector3(followX ? targetPos.x : transform.position.x,
                    followY ? targetPos.y : transform.position.y,
                    followZ ? targetPos.z : transform.position.z);
            }
        }
    }
}
