using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // Loads the world's scenes; keeps the parallax offsets applied while switching between them.
    public class SceneLoader
    {
        public static SceneLoader _instance;
        public static SceneLoader Instance => _instance ?? (_instance = new SceneLoader());

        public readonly List<Vector3> SwitchScenesParallaxOffset = new List<Vector3>();
    }
}
