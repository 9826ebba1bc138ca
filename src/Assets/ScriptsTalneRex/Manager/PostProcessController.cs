using UnityEngine;

namespace TalneRex.Manager
{
    // The post processing of the game camera; the vignette follows the time scale while updateVignette is set.
    public class PostProcessController : MonoBehaviour
    {
        public static PostProcessController instance;
        public bool updateVignette;

        public void Awake()
        {
            instance = this;
        }
    }
}
