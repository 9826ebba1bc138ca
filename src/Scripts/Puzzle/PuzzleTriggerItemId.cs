/*
 * Tracks whether the item whose id matches itemId is inside this trigger volume, and lets other
 * code lock in a result. OnTriggerEnter and OnTriggerExit set and clear _success while the trigger
 * is unfinished. DestroyItem or SetInstantSuccess set _finished, which freezes that state.
 * OnEnable fills _item from ItemTemplore according to _type. OnRespawnStarted runs
 * WaitToRespawnItem by string name, which swaps in a pooled copy at the stored pose.
 * OnRespawnFinished and OnDisable stop it by the same name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalneRex.Utility;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// A puzzle trigger that can be complete by other scripts
    /// Triggers are one time
    /// </summary>
    public class PuzzleTriggerItemId : MonoBehaviour
    {
        /// <summary>
        /// Need to hold Id instead of chest going to be destroyed and not coming back
        /// </summary>
        public string itemId;
        /// <summary>
        /// When true, DestroyItem spawns destroyItemEffect at the item and despawns the item
        /// through the pool manager.
        /// </summary>
        public bool destroyItemOnPuzzleFinish;

        public PoolNames.PoolManagerObj destroyItemEffect;

        /// <summary>
        /// Once true, both trigger callbacks return early, so _success keeps whatever value it had.
        /// </summary>
        public bool _finished;
        public bool _success;
        public Item _item;
        public Data.StaticDataType _type;

        /// <summary>
        /// Pose used when respawning or restoring the item; this class only reads it.
        /// </summary>
        public Vector3 _itemPosition;
        public Quaternion _itemRotation;

        public bool Success { get { return _success; } }


        /// <summary>
        /// Succeeds regardless of what is in the trigger; with destroyItemOnPuzzleFinish set, _item
        /// must already be assigned.
        /// </summary>
        public void DestroyItem()
        {
            _finished = true;
            _success = true;

            if (destroyItemOnPuzzleFinish)
            {
                // The effect is spawned first, at the item's position, before the item is returned
                // to the pool.
                PoolManager.TryGetPoolManager().SpawnObject<Transform>(destroyItemEffect.transform, _item.transform.position, Quaternion.identity);

                PoolManager.TryGetPoolManager().DespawnObject(_item.transform);
            }

        }

        public void SetInstantSuccess()
        {
            _finished = true;
            _success = true;
        }

        #region Two Way Trigger Calls

        /// <summary>
        /// Checks if the player is in the trigger
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            if(_finished)
                return;

            

            Item item = other.GetComponentInParent<Item>();

            // Items with any other staticDataID are ignored, using plain string equality.
            if (item == null || item.staticDataID != itemId)
                return;

            // Enter does not set _finished, so the item leaving again can clear this success.
            _success = true;
        }


        /// <summary>
        /// Checks if the player leave the trigger
        /// </summary>
        /// <param name="other"></param>
        public void OnTriggerExit(Collider other)
        {
            if (_finished)
                return;

            Item item = other.GetComponentInParent<Item>();

            if (item == null)
                return;

            // Exits by other items are ignored so they cannot clear a success set by the matching
            // item.
            if (item.staticDataID != itemId)
                return;

            _success = false;
        }


        public void Update()
        {

        }
        #endregion







        #region Editor Methods For Tests
        public void OnDrawGizmos()
        {
            Color color = Color.black;

            Gizmos.color = color;
        }
        #endregion






        public void OnRespawnFinished()
        {
            // Stopping by name only matches coroutines started by name, as OnRespawnStarted does.
            StopCoroutine("WaitToRespawnItem");
        }


        public IEnumerator WaitToRespawnItem()
        {

            // Each yield waits for the frame's end, spreading hide, spawn and placement over three
            // frames.
            yield return new WaitForEndOfFrame();

            _item.gameObject.SetActive(false);

            yield return new WaitForEndOfFrame();

            // The current item's transform serves as the pool prefab; the spawned copy replaces
            // _item, searching children including inactive ones.
            _item = PoolManager.TryGetPoolManager().SpawnObject<Transform>(_item.transform, _itemPosition, _itemRotation).GetComponentInChildren<Item>(true);

            yield return new WaitForEndOfFrame();

            // The pose is applied again before activation.
            _item.transform.position = _itemPosition;
            _item.transform.rotation = _itemRotation;
            _item.gameObject.SetActive(true);

        }

        public void OnRespawnStarted()
        {
            StartCoroutine("WaitToRespawnItem");
        }

        public void OnEnable()
        {
            // For ARMOR a failed parse is logged and the lookup runs with id 0; for WEAPON a
            // failed parse leaves _item unchanged.
            switch (_type)
            {
                case Data.StaticDataType.ARMOR:
                    int armorId = 0;

                    if (int.TryParse(itemId, out armorId) == false)
                        Debug.LogError("Could not convert : " + itemId + " : to int when trying to grab an item!");

                    _item = ItemTemplore.getItemArmor(armorId);
                    break;
                case Data.StaticDataType.WEAPON:
                    int weaponId = 0;

                    if (int.TryParse(itemId, out weaponId))
                        _item = ItemTemplore.getItemWeapon(weaponId);
                    else
                        Debug.LogError("Could not convert : " + itemId + " : to int when trying to grab an item!");

                    break;
                case Data.StaticDataType.DREAM_SEED:

                    int dreamSeedId = 0;

                    if (int.TryParse(itemId, out dreamSeedId) == false)
                        Debug.LogError("Could not convert : " + itemId + " : to int when trying to grab an item!");

                    _item = ItemTemplore.getItemDreamSeed();
                    break;
                case Data.StaticDataType.DREAM_WORM:

                    int dreamWormId = 0;

                    if (int.TryParse(itemId, out dreamWormId) == false)
                        Debug.LogError("Could not convert : " + itemId + " : to int when trying to grab an item!");

                    _item = ItemTemplore.getItemDreamSeed();
                    break;
                default:
                    _item = ItemTemplore.getItemOther();
                    break;
            }
        }

        public void OnDisable()
        {
            // Restores only a hidden item, then clears both flags so the puzzle can be solved
            // again after re-enabling.
            if (destroyItemOnPuzzleFinish && _item != null && _item.gameObject.activeSelf == false)
            {
                StopCoroutine("WaitToRespawnItem");
                _item.gameObject.SetActive(true);
                _item.transform.position = _itemPosition;
                _item.transform.rotation = _itemRotation;

                _success = false;
                _finished = false;
            }
        }
    }
}
