// Stand-in for Unity.Jobs: IJob, IJobParallelFor, JobHandle and the Schedule/Run extensions (a job runs when it is scheduled).
namespace Unity.Jobs
{
    public interface IJob { void Execute(); }
    public interface IJobParallelFor { void Execute(int index); }

    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
        public static void ScheduleBatchedJobs() { }
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1, JobHandle job2) => default;
    }

    public static class IJobExtensions
    {
        /// <summary>
        /// Runs the job at once on the calling thread and ignores dependsOn, whereas Unity queues
        /// it for worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob { jobData.Execute(); return default; }
        public static void Run<T>(this T jobData) where T : struct, IJob => jobData.Execute();
    }

    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
            return default;
        }
        public static void Run<T>(this T jobData, int arrayLength) where T : struct, IJobParallelFor { for (int i = 0; i < arrayLength; i++) jobData.Execute(i); }
    }
}
