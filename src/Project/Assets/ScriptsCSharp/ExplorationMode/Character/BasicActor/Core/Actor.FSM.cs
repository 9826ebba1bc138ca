/*
 * Every actor gets its own state machine, created along with it.
 */
using TalneRex.Agent.AI;

public partial class Actor
{
    public ActorFSM fsm = new ActorFSM();
}
