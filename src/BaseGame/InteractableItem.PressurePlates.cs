using TalneRex.Puzzle;

public abstract partial class InteractableItem
{
    // Whether the pressure plates that the picked-up object carries react.
    public bool EnablePressurePlateTriggersFromPickupObject
    {
        set
        {
            foreach (PuzzleTriggerMassDetect plate in GetComponentsInChildren<PuzzleTriggerMassDetect>())
                plate.enabled = value;
        }
    }
}
