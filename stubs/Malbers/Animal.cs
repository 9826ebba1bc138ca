// Stand-in for Malbers Animal Controller (MalbersAnimations): the animal keeps the movement, speed and flags that are set.
using UnityEngine;

namespace MalbersAnimations
{
    public class Animal : MonoBehaviour
    {
        public class AnimalMover { public bool isClimbing; }
        public bool Shift, Orient;
        public Vector3 Speed, Direction, MovementAxis;
        public AnimalMover Mover = new AnimalMover();
        public void Move(Vector3 move) => MovementAxis = move;
    }
}
