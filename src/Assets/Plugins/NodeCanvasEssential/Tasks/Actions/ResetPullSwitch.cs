using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{
    [Category( "zPuzzle" )]
    public class ResetPullSwitch : ActionTask {
        [RequiredField]
        public BBParameter<PullSwitch> pullSwitch; // All the turnable that we want to drax and turn.

        public string           resetPowerSoundGroup; // For the sound group that we want to use when reset power

        public override string info {
            get { return $"Reset {pullSwitch}"; }
        }

        public override void OnExecute()
        {
            if (pullSwitch.value.Power > 0f)
                pullSwitch.value.PlayResetSwitch(resetPowerSoundGroup);
            else
                pullSwitch.value.ResetPower();
            EndAction();
        }
    }

}
