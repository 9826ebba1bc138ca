/*
 * Slides the agent transform straight toward a blackboard position at a fixed speed, with no
 * physics or pathing. Move runs once on execute and again on each update. The task ends at once
 * unless waitActionFinish is set; if it is set, the task ends when the agent comes within
 * stopDistance.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions
{

    [Category("Movement/Direct")]
    public class MoveTowardsPosition : ActionTask<Transform>
    {
        [RequiredField]
        public BBParameter<Vector3> target;
        public BBParameter<float> speed = 1;
        [SliderField(0.1f, 10)] public BBParameter<float> stopDistance = 1;
        public bool waitActionFinish;

        public override void OnExecute()
        {
            Move();
            if ( !waitActionFinish ||
                 (waitActionFinish && Vector3.Distance(agent.position, target.value) <= stopDistance.value) )
                EndAction();
        }

        public override void OnUpdate()
        {
            Move();

            if ( waitActionFinish && Vector3.Distance(agent.position, target.value) <= stopDistance.value )
                EndAction();
        }

        public void Move()
        {
            // MoveTowards never overshoots. With speed 2 at 60 fps each step is about 0.033 units,
            // and a smaller remaining gap is closed exactly.
            agent.position = Vector3.MoveTowards(agent.position, target.value, speed.value * Time.deltaTime);
        }
    }

}
