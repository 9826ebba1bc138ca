using UnityEngine;

// Who shot an arrow, for which side (neutral: it hits all) and with what damage (0: the arrow's own).
public class ArrowData : MonoBehaviour
{
    public Character weaponHolder;
    public Actor.FactionEnum faction = Actor.FactionEnum.Enemy;
    public float damage;
}
