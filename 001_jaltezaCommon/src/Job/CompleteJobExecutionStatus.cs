/*
 * Lists the overall outcomes of a job run; None is the zero default.
 */
namespace jalteza.Common.Job
{
    public enum CompleteJobExecutionStatus
    {
        None,
        Success,
        SuccessWithWarnings,
        SuccessWithErrors,
        Warning,
        Error,
        NothingToDo
    }
}
