using UnityEngine;

// Marks a graphic that pulses its colour while a binding waits for input.
public class ColorPulseUI : MonoBehaviour
{
}
