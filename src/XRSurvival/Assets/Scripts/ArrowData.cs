using UnityEngine;

// Who shot an arrow; its hits count for that character's side.
public class ArrowData : MonoBehaviour
{
    public Character weaponHolder;
}
