/*
 * Drives scene objects from how many pressure plates currently report success. At the end of the
 * frame in which it is enabled, it checks the boss temple. If the temple exists and is on floor
 * zero, it applies each boss-dead entry's enableInstantly flag, hides the no-plates object and
 * removes itself. Otherwise it applies only the instant success entries. After that, Update
 * recounts the plates every frame and reapplies all success entries, while two public methods
 * toggle mesh renderers on each success object and its direct children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// Will check over each group and trigger the appropriate results.
    /// </summary>
    public class PuzzleNornPuzzle : MonoBehaviour {

        public PuzzleTriggerMassDetect[] pressurePlates;
        public PuzzleTriggerItemId[] puzzleTriggerItemId;

        public GameObjectWithCount[] setActiveBasedOnSuccessAmount;
        public GameObjectWithCount[] setActiveBasedOnBossDeadCount;

        public GameObject setActiveWhenNoPressurePlatesToEnable;


        public List<bool> _success;
        public BossTempleCutsceneController _btcc;



        public void OnEnable()
        {
            StartCoroutine(EndOfFrameStart());
        }

        public IEnumerator EndOfFrameStart()
        {
            // The floor check runs only after the frame has been rendered, so Update can already
            // have run once before it.
            yield return new WaitForEndOfFrame();

            if (BossTemple._instance != null && BossTemple._instance._currentFloorNumber == 0)
            {
                for (int i = 0; i < setActiveBasedOnBossDeadCount.Length; i++)
                {
                    setActiveBasedOnBossDeadCount[i].go.SetActive(setActiveBasedOnBossDeadCount[i].enableInstantly);
                }

                if (setActiveWhenNoPressurePlatesToEnable != null)
                    setActiveWhenNoPressurePlatesToEnable.SetActive(false);

                // Removing the component stops Update, so plate count no longer drives the success
                // objects.
                Destroy(this);
            }
            else
                SetActiveBasedOnCount(true);






        }
        // Update is called once per frame
        public void Update () {

            SetActiveBasedOnCount(false);


        }


        public void SetActiveBasedOnCount(bool inOnlyInstant)
        {
            for (int i = 0; i < setActiveBasedOnSuccessAmount.Length; i++)
            {
                // When inOnlyInstant is true, entries with enableInstantly false are skipped.
                if (inOnlyInstant && setActiveBasedOnSuccessAmount[i].enableInstantly == false)
                    continue;

                int successCounter = 0;


                // The same total is recounted for every entry; for example, 3 plates with 2
                // succeeding give 2.
                for (int j = 0; j < pressurePlates.Length; j++)
                {
                    if (pressurePlates[j].Success)
                        successCounter += 1;
                }


                if (setActiveBasedOnSuccessAmount[i].go != null)
                {
                    // Exact mode activates the object on a match and deactivates it otherwise, so
                    // count 2 with 3 successes turns it off. The other branch only ever switches
                    // the object on.
                    if (setActiveBasedOnSuccessAmount[i].requireExactCount)
                    {
                        setActiveBasedOnSuccessAmount[i].go.SetActive(successCounter == setActiveBasedOnSuccessAmount[i].count);
                    }
                    else if (successCounter >= setActiveBasedOnSuccessAmount[i].count)
                    {
                        setActiveBasedOnSuccessAmount[i].go.SetActive(true);
                    }
                }
            }
        }

        public void EnablePressurePlates()
        {
            // With no pressure plates, nothing is re-shown, while DisablePressurePlates has no
            // such check.
            if (pressurePlates.Length <= 0)
                return;

            for (int i = 0; i < setActiveBasedOnSuccessAmount.Length; i++)
            {
                setActiveBasedOnSuccessAmount[i].go.GetComponent<MeshRenderer>().enabled = true;

                // Only direct children are visited, so deeper descendants keep their renderer
                // state.
                for (int j = 0; j < setActiveBasedOnSuccessAmount[i].go.transform.childCount; j++)
                {
                    Transform child = setActiveBasedOnSuccessAmount[i].go.transform.GetChild(j);
                    MeshRenderer renderer = child.GetComponent<MeshRenderer>();

                    if (renderer != null)
                        renderer.enabled = true;
                }
            }

        }

        public void DisablePressurePlates()
        {
            for (int i = 0; i < setActiveBasedOnSuccessAmount.Length; i++)
            {
                // Only renderers are hidden and the objects stay active, so Update's SetActive
                // calls still take effect.
                setActiveBasedOnSuccessAmount[i].go.GetComponent<MeshRenderer>().enabled = false;

                for (int j = 0; j < setActiveBasedOnSuccessAmount[i].go.transform.childCount; j++)
                {
                    Transform child = setActiveBasedOnSuccessAmount[i].go.transform.GetChild(j);
                    MeshRenderer renderer = child.GetComponent<MeshRenderer>();

                    if (renderer != null)
                        renderer.enabled = false;
                }
            }
        }

        /// <summary>
        /// Serializable lets these entries be edited inside the inspector arrays.
        /// </summary>
        [System.Serializable]
        public class GameObjectWithCount
        {
            public GameObject go;
            public int count;
            public bool enableInstantly;
            public bool requireExactCount;
        }
    }
}
