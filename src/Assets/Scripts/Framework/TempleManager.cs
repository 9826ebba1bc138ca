/*
 * Collects campfire and door positions and ignores any position that is already stored, so
 * repeated adds keep a single entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // The temple's campfires and doors, as the world's effect sequences add them.
    [System.Serializable]
    public class TempleManager
    {
        public List<Vector3> campFires = new List<Vector3>();
        public List<Vector3> doorPositions = new List<Vector3>();
        public List<float> doorRotations = new List<float>();

        public void AddCampFire(Vector3 inPosition)
        {
            if (!campFires.Contains(inPosition))
                campFires.Add(inPosition);
        }

        public void AddDoor(Vector3 inPosition, float inYRotation)
        {
            if (doorPositions.Contains(inPosition))
                return;
            // doorRotations is filled only together with doorPositions, so index i of both lists
            // describes the same door.
            doorPositions.Add(inPosition);
            doorRotations.Add(inYRotation);
        }
    }
}
