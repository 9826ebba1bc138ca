/*
 * Extension helpers used across the game. They cover recursive and breadth-first searches over
 * transform hierarchies, small vector and quaternion maths, and wrappers around Unity physics
 * queries. They also include animator and animation-curve utilities and generic numeric and
 * collection helpers. The methods keep no shared state; each works only on its arguments and the
 * scene objects those reach.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public static partial class ExtensionMethods
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Transform FindDeepChild(this Transform inParent, string inName)
    {
        // Transform.Find checks direct children (and accepts a slash path). Only when that fails
        // does the search recurse depth-first into each child in order, returning the first match.
        var result = inParent.Find(inName);
        if (result != null)
            return result;

        foreach (Transform child in inParent)
        {
            result = child.FindDeepChild(inName);
            if (result != null)
                return result;
        }
        return null;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HasDeepChild(this Transform inParent, Transform inTarget)
    {
        // A transform counts as its own deep child, so HasDeepChild(t, t) is true.
        if (inParent == inTarget)
            return true;
        
        foreach (Transform child in inParent)
        {
            if (child == inTarget)
                return true;
            
            if (child.HasDeepChild(inTarget))
                return true;
        }
        return false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetClampedStateTime(this AnimatorStateInfo inInfo)
    {
        var norTime = inInfo.normalizedTime;
        // A negative normalizedTime returns 0. Past one loop, for example 1.5 on a 2 s state, it
        // returns the full 2 s; otherwise 0.5 of 2 s gives 1 s.
        if (norTime < 0)
            return 0;
        if (norTime > 1)
            return inInfo.length;

        return norTime * inInfo.length;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Intersects(this Bounds inBounds, Vector3 inSphereCenter, float inSphereRadius) 
    {
        // ClosestPoint gives the box point nearest the centre, which is the centre itself when
        // inside, so comparing squared distance with squared radius avoids a square root.
        return Vector3.SqrMagnitude(inBounds.ClosestPoint(inSphereCenter) - inSphereCenter) <= inSphereRadius * inSphereRadius;
    }

    public static Vector3 xzy(this Vector3 v) => new Vector3(v.x, v.z, v.y);
    public static Vector3 XZ(this Vector3 v) => new Vector3(v.x, 0f, v.z);
    public static Vector3 WithY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
    public static Vector3 VerticalComponent(this Vector3 v) => new Vector3(0f, v.y, 0f);
    public static Vector3 Normalized(this Vector3 v) => v.normalized;
    public static Vector3 RotatedBy(this Vector3 v, Quaternion inRotation) => inRotation * v;
    public static Vector3 MoveMeByLength(this Vector3 v, Vector3 inDirection, float inLength) => v + inDirection.normalized * inLength;
    public static Vector3 TransformPointUnscaled(this Vector3 inOrigin, Vector3 inPoint) => inOrigin + inPoint;
    public static Ray ToRayFromStart(this Vector3 inDirection, Vector3 inStart) => new Ray(inStart, inDirection);
    public static float DirectionalProjectionWithSign(this Vector3 v, Vector3 inDirection) => Vector3.Dot(v, inDirection.normalized);
    /// <summary>
    /// Distance on the XZ plane only: (0,5,0) and (3,0,4) are 5 apart.
    /// </summary>
    public static float NearlyHorizontalDistance(this Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;
    public static bool OverlapsWithinDistance(this Vector3 a, Vector3 b, float inDistance) => (a - b).magnitude <= inDistance;
    public static bool NearlyAngleAbsolute(this Vector3 a, Vector3 b, float inDegrees) => Vector3.Angle(a, b) <= Mathf.Abs(inDegrees);

    // The layer of the collider (triggers included) that holds the point, -1 when none does.
    public static int GetLayer(this Vector3 inPoint)
    {
        // A zero radius finds colliders that contain the point, trigger volumes included; when
        // several overlap, the layer comes from the first one returned.
        Collider[] hits = Physics.OverlapSphere(inPoint, 0f, Physics.AllLayers, QueryTriggerInteraction.Collide);
        return hits.Length > 0 ? hits[0].gameObject.layer : -1;
    }

    public static bool Raycast(this Ray inRay, out RaycastHit outHit, float inDistance) => Physics.Raycast(inRay, out outHit, inDistance);

    // The hit, none when the ray hits nothing.
    public static bool RaycastDebugFlip(this Ray inRay, out RaycastHit? outHit, float inDistance)
    {
        bool hit = Physics.Raycast(inRay, out RaycastHit info, inDistance);
        // For debugging, the ray is drawn green up to the hit point, or red over the full length
        // when nothing is hit.
        Debug.DrawRay(inRay.origin, inRay.direction * (hit ? info.distance : inDistance), hit ? Color.green : Color.red);
        outHit = hit ? info : (RaycastHit?)null;
        return hit;
    }

    public static bool Raycast(this Ray inRay, Vector3 inTarget, float inRadius)
    {
        Vector3 toTarget = inTarget - inRay.origin;
        // The cross product's length is the target's perpendicular distance from the ray's line,
        // and the dot product rules out targets behind the origin. Example: direction (0,0,1),
        // origin at zero, target (1,0,5) and radius 1 give distance 1, so the result is true.
        return Vector3.Cross(inRay.direction.normalized, toTarget).magnitude <= inRadius && Vector3.Dot(inRay.direction, toTarget) >= 0f;
    }

    public static Transform Prefab(this Transform t) => t;

    // One axis of an effector curve of the character (e.g. "LeftHandEffector.PositionOffset.x" of the curve ID); a flat zero
    // curve when the character has no such curve.
    public static AnimationCurve GetSubCurve(this Animator inAnimator, string inCurveID, string inSubCurve)
    {
        EffectorCurves curves = inAnimator.GetComponentInParent<EffectorCurves>();
        EffectorCurve curve = curves != null && curves.m_AllCurves != null ? curves.FindCurve(inCurveID) : null;
        // Takes the text after the last '.' and uppercases it, so "x" matches the PositionOffsetX
        // type name; with no '.' the whole string is used.
        string axis = inSubCurve.Substring(inSubCurve.LastIndexOf('.') + 1).ToUpperInvariant();
        if (curve != null && curve.m_ExtraCurve != null)
            foreach (EffectorCurve.WeightCurve weight in curve.m_ExtraCurve)
                if (weight.m_Type.ToString() == "PositionOffset" + axis)
                    return weight.m_Curve;
        return AnimationCurve.Linear(0f, 0f, 1f, 0f);
    }

    // A state behaviour "has" a behaviour kind when it is one.
    public static bool TryGetComponent<T>(this StateMachineBehaviour inBehaviour, out T outResult) where T : StateMachineBehaviour
    {
        // The as cast gives null for any other behaviour type, which makes the result false.
        outResult = inBehaviour as T;
        return outResult != null;
    }

    // Something the body can touch: active, with a solid (not trigger) collider.
    public static bool IsTouchable2(this GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
            return false;
        foreach (Collider collider in go.GetComponents<Collider>())
            if (collider.enabled && !collider.isTrigger)
                return true;
        return false;
    }

    // The centre of what the transform holds (its colliders' bounds), else its position.
    public static Vector3 DestinationCenter(this Transform t)
    {
        // Only the first collider found on itself or its children is used, not the union of all
        // their bounds.
        Collider collider = t.GetComponentInChildren<Collider>();
        return collider != null ? collider.bounds.center : t.position;
    }

    // The layer of the collider, else of the first transform up from this one that is not on the default layer.
    public static int GetFirstLayerInParent(this Transform t, Collider inCollider)
    {
        if (inCollider != null)
            return inCollider.gameObject.layer;
        // The walk starts at t itself and goes to the root. Layer 0 is the Default layer, which is
        // also the fallback.
        for (Transform p = t; p != null; p = p.parent)
            if (p.gameObject.layer != 0)
                return p.gameObject.layer;
        return 0;
    }

    public static bool IsUpsideDown(this Quaternion q) => (q * Vector3.up).y < 0f;
    public static Quaternion SlerpUnclamped(this Quaternion a, Quaternion b, float t) => Quaternion.SlerpUnclamped(a, b, t);

    public static Vector3 TransformVectorWithoutScale(this Transform t, Vector3 inVector) => t.rotation * inVector;
    /// <summary>
    /// This undoes rotation and translation only, so the result stays in world units whatever the
    /// transform's scale.
    /// </summary>
    public static Vector3 InverseTransformPointUnscaled(this Transform t, Vector3 inPoint) => Quaternion.Inverse(t.rotation) * (inPoint - t.position);
    public static void SetPosition(this Transform t, Vector3 inPosition) => t.position = inPosition;
    public static void SetParentAllScale(this Transform t, Transform inParent) => t.SetParent(inParent, true);

    public static void SetParentNoScale(this Transform t, Transform inParent)
    {
        // SetParent with worldPositionStays adjusts localScale to keep the world scale. Restoring
        // the old localScale lets the new parent's scale apply instead.
        Vector3 scale = t.localScale;
        t.SetParent(inParent, true);
        t.localScale = scale;
    }

    public static void DisableRecursively(this Transform t)
    {
        foreach (Transform child in t)
            child.DisableRecursively();
        t.gameObject.SetActive(false);
    }

    public static string GetGameObjectPath(this Transform t)
    {
        StringBuilder path = new StringBuilder(t.name);
        // Each ancestor is prepended, so a leaf under Root/Arm yields "Root/Arm/Leaf".
        for (Transform parent = t.parent; parent != null; parent = parent.parent)
            path.Insert(0, parent.name + "/");
        return path.ToString();
    }

    public static NodeCanvas.Framework.Blackboard GetRootBlackboard(this Transform t)
    {
        NodeCanvas.Framework.Blackboard found = null;
        for (Transform it = t; it != null; it = it.parent)
            found = it.GetComponent<NodeCanvas.Framework.Blackboard>() is var bb && bb != null ? bb : found;
        return found;
    }

    // The object's own copy of its renderer's material.
    public static Material GetNonsharedMaterial(this GameObject go) => go.GetComponent<Renderer>().material;
    public static T AddComponentIfDoesntExist<T>(this GameObject go) where T : Component
    {
        T found = go.GetComponent<T>();
        return found != null ? found : go.AddComponent<T>();
    }

    public static void ActivateOneDeepChildren(this GameObject go)
    {
        foreach (Transform child in go.transform)
            child.gameObject.SetActive(true);
    }

    // Breadth first: the nearest child named inName (itself included) that has a T.
    public static T FindComponentInSelfNearest<T>(this GameObject go, string inName, bool inIncludeInactive) where T : Component
    {
        Queue<Transform> open = new Queue<Transform>();
        open.Enqueue(go.transform);
        while (open.Count > 0)
        {
            Transform it = open.Dequeue();
            // An inactive node is skipped without enqueuing its children, so its whole subtree is
            // left out.
            if (!inIncludeInactive && !it.gameObject.activeInHierarchy)
                continue;
            // A node with the right name but no T does not end the search; it goes on to later and
            // deeper nodes.
            T found = it.name == inName ? it.GetComponent<T>() : null;
            if (found != null)
                return found;
            foreach (Transform child in it)
                open.Enqueue(child);
        }
        return null;
    }

    public static bool HasParameter(this Animator inAnimator, string inName)
    {
        foreach (AnimatorControllerParameter parameter in inAnimator.parameters)
            if (parameter.name == inName)
                return true;
        return false;
    }

    public static bool IsInTransitioningOut(this Animator inAnimator, int inLayer)
        => inAnimator.IsInTransition(inLayer)
           && inAnimator.GetNextAnimatorStateInfo(inLayer).fullPathHash != inAnimator.GetCurrentAnimatorStateInfo(inLayer).fullPathHash;

    public static void CrossFadeInFixedTimeNoAbort(this Animator inAnimator, string inStateName, float inTransitionTime, int inLayer = 0, float inTimeOffset = 0f)
    {
        int hash = Animator.StringToHash(inStateName);
        // Returns early when the target is already playing or is the destination of the running
        // transition, so repeated calls do not restart the crossfade.
        if (inAnimator.GetCurrentAnimatorStateInfo(inLayer).shortNameHash == hash
            || (inAnimator.IsInTransition(inLayer) && inAnimator.GetNextAnimatorStateInfo(inLayer).shortNameHash == hash))
            return;
        inAnimator.CrossFadeInFixedTime(inStateName, inTransitionTime, inLayer, inTimeOffset);
    }

    // Stops the animator's motion where it is; applying it then settles the pose at that frame.
    public static void FreezeMotions(this Animator inAnimator) => inAnimator.speed = 0f;
    public static void ApplyAnimatorMotion(this Animator inAnimator) => inAnimator.Update(0f);

    public static float GetLengthBasedOnWrapMode(this AnimationCurve inCurve)
    {
        // Loop and ping-pong curves never end, so their length is infinite. Otherwise it is the
        // last key's time, or 0 for an empty curve.
        if (inCurve.postWrapMode == WrapMode.Loop || inCurve.postWrapMode == WrapMode.PingPong)
            return float.PositiveInfinity;
        return inCurve.length == 0 ? 0f : inCurve[inCurve.length - 1].time;
    }

    public static void SetKey(this AnimationCurve inCurve, int inIndex, Keyframe inKey) => inCurve.MoveKey(inIndex, inKey);

    public static int ToInt(this bool b) => b ? 1 : 0;
    public static bool CloseToZero(this float f) => Mathf.Approximately(f, 0f);
    public static T ConvertTo<T>(this IConvertible v) => (T)Convert.ChangeType(v, typeof(T));
    public static string AddField(this string s, object inField) => s + inField;

    public static T Remap<T>(this T v, T inFromMin, T inFromMax, T inToMin, T inToMax) where T : IConvertible
    {
        double from = Convert.ToDouble(inFromMax) - Convert.ToDouble(inFromMin);
        // A zero-width source range maps every value to inToMin instead of dividing by zero.
        // Example: 5 in 0..10 mapped to 0..100 gives t 0.5 and a result of 50.
        double t = from == 0 ? 0 : (Convert.ToDouble(v) - Convert.ToDouble(inFromMin)) / from;
        // For an integer T, Convert rounds the double result to the nearest integer, with ties
        // going to even.
        return (T)Convert.ChangeType(Convert.ToDouble(inToMin) + t * (Convert.ToDouble(inToMax) - Convert.ToDouble(inToMin)), typeof(T));
    }

    public static float LerpWithClampAndEpsilon(this float inFrom, float inTo, float inSpeed, float inDeltaTime)
    {
        // The step fraction, speed times delta, is clamped to at most one so the value never
        // overshoots: from 0 towards 1 with speed 10 and delta 0.016 gives 0.16.
        float result = Mathf.Lerp(inFrom, inTo, Mathf.Clamp01(inSpeed * inDeltaTime));
        // Within 0.001 of the target the value snaps to it, so repeated calls reach inTo exactly.
        return Mathf.Abs(inTo - result) < 0.001f ? inTo : result;
    }

    public static void AddUnique<T>(this List<T> inList, T inItem)
    {
        if (!inList.Contains(inItem))
            inList.Add(inItem);
    }

    public static void RemoveSafely<T>(this List<T> inList, T inItem) => inList?.Remove(inItem);

    public static T[] AddToArray<T>(this T[] inArray, T inItem)
    {
        // Arrays have a fixed size, so a new array one longer is returned and the input array is
        // left as it was.
        T[] result = new T[inArray.Length + 1];
        inArray.CopyTo(result, 0);
        result[inArray.Length] = inItem;
        return result;
    }

    // Plays the state when the character of this animator holds a weapon.
    public static void PlayStateAnimationIfWeaponExists(this Animator inAnimator, int inStateHash)
    {
        Player player = inAnimator.GetComponentInParent<Player>();
        // Nothing plays when no Player is found on this object or its parents.
        if (player != null && player.hasWeapon != null)
            inAnimator.Play(inStateHash);
    }
}
