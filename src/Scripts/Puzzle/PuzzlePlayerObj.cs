/*
 * Polls a list of conditions every frame and completes the puzzle once they are satisfied. Without
 * requireOrder, the conditions are combined with AND or OR according to requireAllTrue. With
 * requireOrder, the listed objects must be met one after another. Completion sets _totalSuccess,
 * which stops further polling, and spawns and shows the success objects. Fail sends the order
 * progress back to the start and clears every condition's success flag.
 */
using System.Collections.Generic;
using UnityEngine;
using TalneRex;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// When all success buttons are true trigger all the success action buttons 
    /// else
    /// Do nothing!
    /// </summary>
    public class PuzzlePlayer : MonoBehaviour {

        /// <summary>
        /// Without an order, each entry's success simply mirrors its IsMet result every frame.
        /// </summary>
        [HideInInspector]
        public List<ActionEventTriggerValues> conditionValues;
        /// <summary>
        /// true combines with AND and false with OR; the result is ignored when requireOrder is
        /// set.
        /// </summary>
        [HideInInspector]
        public bool requireAllTrue = true;

        [TalneRex.Utility.VerifyStringButton("Verify", "_verified", "_initPosition", 100f)]
        [HideInInspector]
        public string saveDataKey;


        public bool disableOnSaveDataTrue;

        [Tooltip("If true when the puzzle starts it will run the fail actions if not instantly successful")]
        public bool allowStartWithFailure;

        [Tooltip("OnEnable is treated as the first run instead of only doing it once. Useful if the puzzle is tied to something that spawns")]
        public bool resetFirstRunOnEnable;


        //storage
        public bool _firstRun;
        /// <summary>
        /// Set by FinishPuzzle.
        /// </summary>
        public bool _checkShowOnSuccess;

        public SpawnObject[] spawnOnSuccess;
        public ShowChest[] showOnSuccess;


        public GameObject[] requireOrder;
        [Tooltip("If a require order is set, is the player allowed to remove a successful condition once its set and still keep overall success.")]
        public bool requireOrderNoBacktracking;
        /// <summary>
        /// Index in requireOrder of the next object expected; OnEnable and Fail set it back to 0.
        /// </summary>
        public int _requiredOrderCurrentIndex;


        public bool _totalSuccess;
        public int _acitonIndex;
        public int ActionIndex
        {
            get { return _acitonIndex; }
            set { _acitonIndex = value; }
        }


        /// <summary>
        /// Runs at most once, guarded by _totalSuccess; null entries are skipped.
        /// </summary>
        public void FinishPuzzle()
        {   
            if (_totalSuccess)
                return;
            _totalSuccess = true;
            _checkShowOnSuccess = true;
            if (spawnOnSuccess != null)
                for (int i = 0; i < spawnOnSuccess.Length; i++)
                    if (spawnOnSuccess[i] != null)
                        spawnOnSuccess[i].Spawn();
            if (showOnSuccess != null)
                for (int i = 0; i < showOnSuccess.Length; i++)
                    if (showOnSuccess[i] != null)
                        showOnSuccess[i].Show();
        }


        public void OnEnable()
        {
            if (resetFirstRunOnEnable)
                _firstRun = false;
            _requiredOrderCurrentIndex = 0;
        }

        /// <summary>
        /// The caller makes sure the index is still inside requireOrder. With [A,B,C] and index 1,
        /// B succeeds and moves the index to 2. With no-backtracking, A is the previous entry and
        /// is refused.
        /// </summary>
        public bool CheckRequiredOrder(ActionEventTriggerValues inTrigger)
        {
            if(requireOrderNoBacktracking && _requiredOrderCurrentIndex - 1 >= 0 && inTrigger.GameObject.gameObject == requireOrder[_requiredOrderCurrentIndex -1])
            {
                inTrigger.success = false;
                return false;
            }

            if(requireOrder[_requiredOrderCurrentIndex] == inTrigger.GameObject.gameObject)
            {
                inTrigger.success = true;
                _requiredOrderCurrentIndex += 1;
                return true;
            }
            else
            {
                inTrigger.success = false;
            }

            return false;
        }




        public void Update()
        {
            if (conditionValues == null || _totalSuccess)
                return;
            bool ordered = requireOrder != null && requireOrder.Length > 0;
            // Starts at true for AND and false for OR, the neutral value of each.
            bool success = requireAllTrue;
            for (int i = 0; i < conditionValues.Count; i++)
            {
                ActionEventTriggerValues condition = conditionValues[i];
                bool met = condition.IsMet();
                if (!ordered)
                    condition.success = met;
                else if (met && !condition.success && _requiredOrderCurrentIndex < requireOrder.Length)
                {
                    // When backtracking is allowed, a met condition that is out of order resets
                    // the whole sequence.
                    if (!CheckRequiredOrder(condition) && !requireOrderNoBacktracking)
                        Fail();
                }
                else if (!met && condition.success && !requireOrderNoBacktracking)
                    Fail();
                success = requireAllTrue ? success && condition.success : success || condition.success;
            }
            // An ordered puzzle succeeds only when every entry has been reached.
            if (ordered)
                success = _requiredOrderCurrentIndex >= requireOrder.Length;
            // allowStartWithFailure runs Fail only on the first frame, before _firstRun is set.
            if (success)
                FinishPuzzle();
            else if (!_firstRun && allowStartWithFailure)
                Fail();
            _firstRun = true;
        }


        // Back to the start: every condition and the required order must be met again.
        public void Fail()
        {
            _requiredOrderCurrentIndex = 0;
            if (conditionValues != null)
                for (int i = 0; i < conditionValues.Count; i++)
                    conditionValues[i].success = false;
        }
    }
}
