namespace TalneRex.Manager
{
    // Where a scheduled job stands: not started, running, or done and waiting to be collected.
    public enum JobStatus
    {
        Idle,
        Ongoing,
        Finished
    }
}
