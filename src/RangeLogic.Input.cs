/*
 * Holds the bow's input for the frame and the arrow now nocked in the hand, which callers set and
 * clear through the two reference methods.
 */
using TalneRex.Input;
using UnityEngine;

public partial class RangeLogic
{
    [Tooltip("The input given to the bow: aim held")]
    public ProvidedInput _providedInput = new ProvidedInput();

    [Tooltip("The arrow the hand holds nocked")]
    public Transform _nockedArrowReference;

    public void UseNockedArrowReference(Transform inArrow)
    {
        _nockedArrowReference = inArrow;
    }

    public void UnuseNockedArrowReference()
    {
        // Cleared to null, so no arrow counts as nocked.
        _nockedArrowReference = null;
    }
}

namespace TalneRex.Input
{
    // The input a weapon is given for the frame.
    [System.Serializable]
    public class ProvidedInput
    {
        public bool aim;
    }
}
