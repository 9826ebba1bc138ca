using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Manager
{
    /// <summary>
    /// Abstract game manager.
    /// </summary>
    public abstract class AbstractGameManager : MonoBehaviour
    {
        public abstract IEnumerator Init();

        /// <summary>
        /// Manager destroy function.
        /// </summary>
        public virtual void Destroy()
        {

        }

        /// <summary>
        /// Next Unity Scene about to load.
        /// </summary>
        public virtual void OnSceneAboutToLoad(GameScene inCurrent, GameScene inNew)
        {

        }

        /// <summary>
        /// Listens to the game event of the handler's argument type (a loaded scene: GameScene).
        /// </summary>
        public void SubscribeEvent<T>(System.Action<T> inHandler)
        {
            GameEvent<T>.Raised += inHandler;
        }

        public void UnsubscribeEvent<T>(System.Action<T> inHandler)
        {
            GameEvent<T>.Raised -= inHandler;
        }
    }
}
