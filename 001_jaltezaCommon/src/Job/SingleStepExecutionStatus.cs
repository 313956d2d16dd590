/*
 * Lists the outcomes of one job step; None is zero, and the last value is an abort signal.
 */
namespace jalteza.Common.Job
{
    public enum SingleStepExecutionStatus
    {
        None,
        Success,
        Warning,
        Error,
        SystemError,
        ApiError,
        NothingToDo,
        JobAbortSignal
    }
}
