/*
 * Swaps an item for the items listed in spawns. When enabled it records each spawn point's scale,
 * hides the item and waits until the item's collider type is no longer PlayerRig. It then loads
 * each spawn point's item through DataManager and deactivates this object. SpawnPoint.ItemLoaded
 * finishes each loaded item, and a trigger path destroys this object once the player moves or 20
 * seconds pass, but only while _allowOnTriggerEnter is true.
 */
using AwesomeTechnologies.VegetationSystem;
using TalneRex.Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Utility
{
    public class AutoDestroyItemAndSpawn : MonoBehaviour
    {
        [System.Serializable]
        public class SpawnPoint
        {
            public Transform transform;
            public Data.StaticDataType type;
            public string itemID;
            /// <summary>
            /// False restores the item's StartLocalScale; true uses the scale that WaitToSpawn
            /// copied from this spawn point's transform.
            /// </summary>
            public bool matchCurrentScale = false;
            /// <summary>
            /// NONE skips the effect; attachSpawnEffect passes the loaded item's transform to the
            /// effect manager, otherwise null is passed.
            /// </summary>
            public PoolNames.PoolManagerObj spawnEffect;
            public bool attachSpawnEffect = false;

            public Vector3 _spawnLocalScale;
            public Vector3 SpawnLocalScale { set => _spawnLocalScale = value; }

            public void ItemLoaded(Item inItem, bool inFromEvent)
            {
                // A failed load hands back null, which leaves nothing to place.
                if (inItem == null)
                    return;

                if (matchCurrentScale == false)
                    inItem.transform.localScale = inItem.StartLocalScale;
                else
                    inItem.transform.localScale = _spawnLocalScale;

                inItem.gameObject.SetActive(true);
                inItem.TurnOnCollider();

                if (spawnEffect != PoolNames.PoolManagerObj.NONE)
                    Manager.VisualEffectManager.Instance.PlayParticleSystemAtPosition(spawnEffect, transform.position, transform.rotation, VisualEffectManager.VEPreset.DontMove, attachSpawnEffect ? inItem.transform : null);

            }
        }

        public Item item;
        public bool destroyOnEnable;
        public float destroyTimer;

        public SpawnPoint[] spawns;

        public bool destroyOnTriggerEnter = true;
        /// <summary>
        /// Seconds after spawning before triggers are accepted, when destroyOnTriggerEnter is set.
        /// </summary>
        public float waitToAllowOnTriggerEnter = 16f;

        /// <summary>
        /// Set while Spawn runs and cleared at its end.
        /// </summary>
        public bool _spawned = false;
        public bool _allowOnTriggerEnter = false;

        public void OnEnable()
        {
            StartCoroutine(WaitToSpawn());

            if (destroyOnEnable)
                Destroy(gameObject, destroyTimer);
        }

        public void OnTriggerEnter(Collider other)
        {
            if (_allowOnTriggerEnter == false)
                return;

            // Starts the wait-then-destroy coroutine, which clears _allowOnTriggerEnter first so
            // further triggers are ignored.
            StartCoroutine(WaitToAllowOnTriggerEnter());
        }

        public void Spawn()
        {
            if (_spawned)
                return;

            _spawned = true;
            // Each spawn point loads with its own type and ID, passing item's transform, and its
            // ItemLoaded handles the result.
            for (int i = 0; i < spawns.Length; ++i)
                DataManager.LoadItemWithItemDataEvent(item.transform, spawns[i].type, spawns[i].itemID, spawns[i].ItemLoaded);

            transform.gameObject.SetActive(false);
            _spawned = false;
        }

        public IEnumerator WaitToSpawn()
        {
            for (int i = 0; i < spawns.Length; ++i)
            {
                // Spawn points without a transform are skipped, so their stored scale keeps its
                // previous value.
                if (spawns[i].transform == null)
                    continue;

                spawns[i].SpawnLocalScale = spawns[i].transform.localScale;
            }

            yield return null;
            if (destroyOnTriggerEnter == true)
                _allowOnTriggerEnter = false;

            H.SafeSetActive(item.gameObject, false);


            // Holds the spawn until the item's collider type is no longer PlayerRig.
            yield return new WaitUntil(() => item.DW.PCE.type != Core.ColliderType.PlayerRig);
            

            Spawn();

            if (destroyOnTriggerEnter == true)
            {
                yield return new WaitForSeconds(waitToAllowOnTriggerEnter);

                _allowOnTriggerEnter = true;
            }

        }

        public IEnumerator WaitToAllowOnTriggerEnter()
        {
            _allowOnTriggerEnter = false;
            float time = 0;
            yield return new WaitUntil(() =>
            {
                time += Time.deltaTime;
                // Ends when the player's controller speed is above 0.5, or when more than 20
                // seconds of frame time have added up, for example 20.01 seconds while the player
                // stands still.
                return (Player.Instance != null && Player.Instance.characterController.velocity.magnitude > 0.5f) || time > 20;
            });
            Destroy(gameObject);
        }
    }
}
