/*
 * Interactable item that adds nothing to its base behavior.
 */
using UnityEngine;

public class Bag : InteractableItem
{
}
