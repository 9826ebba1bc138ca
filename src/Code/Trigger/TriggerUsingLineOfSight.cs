using UnityEngine;

public class TriggerUsingLineOfSight : TriggerParent
{
    public MUtility.LineOfSight lineOfSight;

    public override void TriggerEnter(Collider other, Transform trigger)
    {
        LineOfSightTargetVisible($"Doc_{_doctor.name}_1", lineOfSight);
    }

    public override void TriggerExit(Collider other, Transform trigger)
    {
        LineOfSightTargetVisible($"Doc_{_doctor.name}_2", lineOfSight, invert: true);
    }
}
