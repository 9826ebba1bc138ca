using UnityEngine;

namespace TalneRex.Puzzle
{
    // A reward a solved puzzle reveals: the chest stays hidden until Show.
    public class ShowChest : MonoBehaviour
    {
        public GameObject chest;
        public Transform showEffect;

        public bool _shown;

        public void Show()
        {
            if (_shown)
                return;
            _shown = true;
            if (chest != null)
                chest.SetActive(true);
            if (showEffect != null)
                PoolManager.TryGetPoolManager().SpawnObject<Transform>(showEffect, transform.position, transform.rotation);
        }
    }
}
