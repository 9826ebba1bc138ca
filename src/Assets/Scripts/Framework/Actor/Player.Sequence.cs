using System;
using RootMotion.FinalIK;
using UnityEngine;

// What effect sequences and cutscenes set on the player: forced moves, IK targets, the HUD and the simulation.
public partial class Player
{
    // Moves the player along a direction for a while, whatever the input says.
    [Serializable]
    public class ForcedMovement
    {
        public Vector3 direction;
        public float speed = 4f;
        public float _endTime;

        public bool Active { get { return Time.time < _endTime; } }

        public void ForceMovement(Vector3 inDirection, float inTime)
        {
            direction = inDirection;
            _endTime = Time.time + inTime;
        }

        public void ForceMovement(float inTime)
        {
            ForceMovement(Vector3.zero, inTime);
        }
    }

    [Header("Sequences")]
    public ForcedMovement Movement = new ForcedMovement();
    public Behaviour Grounder;
    public IKEffector HandIKLeft = new IKEffector();
    public Transform HeadUpDisplay;
    public bool LeanOnWall;
    public bool OverrideAim;

    // The simulation lives on the player's PlayerController.
    public PlayerController.SimulationType SimulationMode
    {
        get
        {
            PlayerController controller = GetComponent<PlayerController>();
            return controller != null ? controller.CurrentSimulation : PlayerController.SimulationType.Walk;
        }
        set
        {
            PlayerController controller = GetComponent<PlayerController>();
            if (controller != null)
                controller.CurrentSimulation = value;
        }
    }

    partial void UpdateSequence()
    {
        if (!Movement.Active)
            return;
        Vector3 direction = Movement.direction != Vector3.zero ? Movement.direction.normalized : transform.forward;
        transform.position += direction * Movement.speed * Time.deltaTime;
    }
}
