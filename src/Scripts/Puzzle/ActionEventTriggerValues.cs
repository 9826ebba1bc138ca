using System;
using UnityEngine;

namespace TalneRex.Puzzle
{
    // One condition of a puzzle: the object holding a puzzle trigger and whether it is met.
    [Serializable]
    public class ActionEventTriggerValues
    {
        public GameObject GameObject;
        public bool success;

        // Whether the trigger on GameObject is met now.
        public bool IsMet()
        {
            if (GameObject == null)
                return false;
            PuzzleTriggerMassDetect massDetect = GameObject.GetComponent<PuzzleTriggerMassDetect>();
            if (massDetect != null)
                return massDetect.Success;
            PuzzleTriggerActorId actorId = GameObject.GetComponent<PuzzleTriggerActorId>();
            if (actorId != null)
                return actorId.Success;
            PuzzleTriggerPlayer player = GameObject.GetComponent<PuzzleTriggerPlayer>();
            if (player != null)
                return player.IsInTrigger;
            PuzzleEnergyReceiver receiver = GameObject.GetComponent<PuzzleEnergyReceiver>();
            return receiver != null && receiver.Success;
        }
    }
}
