/*
 * Records under named keys whether the player is in sight of this trigger when the player enters
 * and leaves it. The visibility test takes a LineOfSight description through three stages in turn:
 * distance limits, a yaw and pitch field-of-view check, then a raycast for blocking colliders.
 * Enter stores the plain result under a key ending in "_1", and exit stores the inverted result
 * under a key ending in "_2". Both keys embed the _doctor object's name, so _doctor must be
 * assigned before either callback runs. CurLookAngle gives a separate horizontal facing angle
 * between the player and the trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerUsingLineOfSight : TriggerParent
{
    /// <summary>
    /// Both field-of-view limits default to 180, and the test below only applies below 180, so by
    /// default the view angle never rejects the player.
    /// </summary>
    public MUtility.LineOfSight lineOfSight = new MUtility.LineOfSight { povWidth = 180f, povHeight = 180f };

    [Tooltip("The player only counts while this trigger can see it, see lineOfSight")]
    public bool checkLineOfSight;

    [Tooltip("The player only enters when looking at this trigger")]
    public bool triggerEnterTargetFacing;

    [Tooltip("While inside, the player only stays when looking at this trigger")]
    public bool triggerEnterTargetFacingInProgress;

    public float triggerEnterTargetFacingMaxLookAngle = 45f;

    // Angle between where the player faces and the direction from the player to this trigger.
    public float CurLookAngle
    {
        get
        {
            Player player = Player.Instance;
            if (player == null)
            {
                // With no player the widest possible angle is reported, as if the player faced
                // directly away.
                return 180f;
            }
            // Both vectors are flattened onto the horizontal plane, so looking up or down does not
            // change the angle. A player standing exactly on the trigger gives a zero vector and
            // is treated as facing it.
            Vector3 toTrigger = Vector3.ProjectOnPlane(transform.position - player.transform.position, Vector3.up);
            Vector3 forward = Vector3.ProjectOnPlane(player.transform.forward, Vector3.up);
            return toTrigger == Vector3.zero ? 0f : Vector3.Angle(forward, toTrigger);
        }
    }

    // The player is within the field of view of the sight start and, when the line of sight requires it, nothing in hitLayers stands between.
    public bool PlayerInSightOfAngle()
    {
        return PlayerInSightOfAngle(lineOfSight);
    }

    public bool PlayerInSightOfAngle(MUtility.LineOfSight los)
    {
        Player player = Player.Instance;
        if (player == null)
        {
            return false;
        }
        // Without configured overrides, the ray starts at this trigger and aims at the player's
        // collider centre, or its pivot when it has no collider.
        Transform start = los.sightStart ? los.sightStart : transform;
        Collider target = los.targetCollider ? los.targetCollider : player.GetComponent<Collider>();
        Vector3 targetPoint = target ? target.bounds.center : player.transform.position;
        Vector3 toTarget = targetPoint - start.position;
        // Distance may be measured from distanceStartOverride, while the direction and the raycast
        // still use start.
        float distance = Vector3.Distance(los.distanceStartOverride ? los.distanceStartOverride.position : start.position, targetPoint);
        if (distance < los.autoFalseDistance)
        {
            return false;
        }
        // Inside ignorePOVDistance the field of view is skipped and only the raycast stage can
        // reject the player.
        if (distance >= los.ignorePOVDistance)
        {
            // Example: a local direction of (1, 0, 1) gives yaw 45; with povWidth 60 the
            // half-width is 30, so the player is outside the view.
            Vector3 local = start.InverseTransformDirection(toTarget);
            float yaw = Mathf.Abs(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg);
            float pitch = Mathf.Abs(Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg);
            if ((los.povWidth < 180f && yaw > los.povWidth * 0.5f) || (los.povHeight < 180f && pitch > los.povHeight * 0.5f))
            {
                return false;
            }
        }
        // No raycast is needed when sight is not required or the target is closer than
        // ignoreCollisionDistance.
        if (!los.requireLineOfSight || distance < los.ignoreCollisionDistance)
        {
            return true;
        }
        // RaycastAll returns hits unsorted, but any single blocking hit rejects the player, so
        // their order does not matter.
        RaycastHit[] hits = Physics.RaycastAll(start.position, toTarget, toTarget.magnitude, los.hitLayers, QueryTriggerInteraction.Ignore);
        foreach (RaycastHit hit in hits)
        {
            Collider col = hit.collider;
            // The target itself, anything in the player's or start's hierarchy, and listed
            // colliders never block the ray.
            if (col == target || col.transform.IsChildOf(player.transform) || col.transform.IsChildOf(start)
                || (los.ignoreColliders != null && System.Array.IndexOf(los.ignoreColliders, col) >= 0))
            {
                continue;
            }
            if (los.ignoreTags != null && System.Array.Exists(los.ignoreTags, t => col.CompareTag(t)))
            {
                continue;
            }
            return false;
        }
        return true;
    }

    [Tooltip("The doctor whose sight checks this trigger names")]
    public GameObject _doctor;

    // Whether the player was in sight at each named check, as the last check found it.
    public Dictionary<string, bool> _targetVisible = new Dictionary<string, bool>();

    // Keeps under the name whether the line of sight sees the player (or, inverted, whether it does not).
    public void LineOfSightTargetVisible(string inName, MUtility.LineOfSight inLineOfSight, bool invert = false)
    {
        // Comparing with invert flips the stored value, so with invert true the entry is true when
        // the player is not seen.
        _targetVisible[inName] = PlayerInSightOfAngle(inLineOfSight) != invert;
    }

    public override void TriggerEnter(Collider other, Transform trigger)
    {
        LineOfSightTargetVisible($"Doc_{_doctor.name}_1", lineOfSight);
    }

    public override void TriggerExit(Collider other, Transform trigger)
    {
        LineOfSightTargetVisible($"Doc_{_doctor.name}_2", lineOfSight, invert: true);
    }
}
