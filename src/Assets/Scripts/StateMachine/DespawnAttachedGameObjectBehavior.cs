/*
 * Returns pooled objects found under the character's attachment points to their pools, at most
 * once per state visit. Entries not marked despawnOnExit go once normalized time reaches their
 * threshold, checked on enter and every update. Marked entries go on exit. Exit clears every flag
 * so that the next visit repeats this.
 */
using UnityEngine;

public class DespawnAttachedGameObjectBehavior : BaseBehavior
{
    public enum Space
    {
        None,
        Self,
        World
    }

    [System.Serializable]
    public class DespawnGameObject
    {
        public PoolNames.PoolManagerPoolNames pool;
        public string transformName;
        [Range(0, 1)]
        [Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
        public float normalizedTime;
        public string attachmentPoint;

        public bool despawnOnExit;
        [HideInInspector]
        public bool despawned;

        /// <summary>
        /// Finds the named attachment point, then the child named transformName under it, and
        /// despawns that child into the pool keyed by the enum's name. The flag stops the update
        /// loop from despawning it again.
        /// </summary>
        public void Despawn(Character inCharacter)
        {
            Transform parent = inCharacter.GetAttachmentPoint(attachmentPoint);

            PathologicalGames.PoolManager.Pools[pool.ToString()].Despawn(parent.Find(transformName));

            despawned = true;
        }
    }

    public DespawnGameObject[] gameObjects;

    /// <summary>
    /// Checking on enter handles a threshold of 0 without waiting for the first update.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach(var g in gameObjects)
        {
            if (g.despawnOnExit)
                continue;

            if(g.normalizedTime <= stateInfo.normalizedTime)
            {
                if (!g.despawned)
                    g.Despawn(_character);
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var g in gameObjects)
        {
            if (g.despawnOnExit)
                continue;

            if (g.normalizedTime <= stateInfo.normalizedTime)
            {
                if (!g.despawned)
                    g.Despawn(_character);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var g in gameObjects)
        {            
            if (g.despawnOnExit && !g.despawned)
                g.Despawn(_character);

            // This is reset for every entry, including exit-only ones, so each new state visit
            // starts fresh.
            g.despawned = false;
        }
    }
}
