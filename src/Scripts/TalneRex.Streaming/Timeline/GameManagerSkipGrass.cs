using AwesomeTechnologies.VegetationSystem;
using UnityEngine;

namespace TalneRex.Streaming
{
    // On the game manager: grass that streaming skips is brought in at once when a cutscene loads, so the cutscene does not start without it.
    public class GameManagerSkipGrass : MonoBehaviour
    {
        public VegetationSystemPro vegetationSystem;

        public void LoadCutscene()
        {
            if (vegetationSystem == null)
                vegetationSystem = FindObjectOfType<VegetationSystemPro>();
            if (vegetationSystem)
                vegetationSystem.UpdateGrassInstances(true);
        }
    }
}
