/*
 * Hits one randomly chosen entry of the array with a fixed damage, along the set direction or, if
 * that is zero, along the transform's left or right axis, and then lowers the hit counter.
 */
using UnityEngine;

namespace TalneRex.Puzzle
{
    public class HitRandomPuzzleDamageableObjects : MonoBehaviour
    {
        public PuzzleDamageableObject[] pdos;
        public int hitAmount;
        public float hitDamage;
        public Vector3 hitDirection;
        public void HitRandomPDO()
        {
            if (this.pdos == null || this.pdos.Length < 1)
            {
                return;
            }
            // Integer Random.Range excludes its maximum, so the index stays within the array.
            int randomIndex = Random.Range(0, this.pdos.Length);
            if (this.hitDirection != Vector3.zero)
            {
                this.pdos[randomIndex].HitPuzzleObject(this.hitDamage, this.hitDirection);
            }
            else
            {
                // Even indices go left and odd indices go right, so index 2 gets -right.
                Vector3 hitDirection = (randomIndex % 2 == 0) ? -base.transform.right : base.transform.right;
                this.pdos[randomIndex].HitPuzzleObject(this.hitDamage, hitDirection);
            }
            this.hitAmount--;
        }
    }
}
