/*
 * Collects IVisualStep items through AddStep, alongside paired start and stop calls for
 * parallelizing and for sequencing.
 */
namespace BattleView
{
    public interface IVisualSteps
    {
        bool IsRunning { get; }
        IVisualStep GetLatestEnqueuedStep();
        void AddStep(IVisualStep step);
        void StartParallelizing();
        void StopParallelizing();
        void StartSequencing();
        void StopSequencing();
    }
}
