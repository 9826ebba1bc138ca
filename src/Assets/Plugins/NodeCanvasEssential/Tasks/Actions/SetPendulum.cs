/*
 * Turns the target player's pendulum state on or off for a given duration and ends with success in
 * the same step.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions {

    [Category( "Player" )]
    [Description("Set player to pendulum state or not.")]
    public class SetPendulum : ActionTask
    {
        public BBParameter<bool> activePendulum;
        public float duration;
        public BBParameter<Player> targetPlayer;
        

        public override string info {
            get {
                // The label reads activePendulum's current value, so it reflects whatever the
                // variable holds when the editor draws it.
                return activePendulum.value ? $"Pendulum Mode On For {duration} Seconds" : "Pendulum Mode Off";
            }
        }

        public override void OnExecute() {
            targetPlayer.value.SetPendulum(activePendulum.value, duration);
            EndAction(true);
        }
    }

}
