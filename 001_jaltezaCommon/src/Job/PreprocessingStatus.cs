/*
 * Lists the outcomes of a preprocessing step; None is the zero default.
 */
namespace jalteza.Common.Job
{
    public enum PreprocessingStatus
    {
        None,
        Success,
        Warning,
        Error,
        NothingToDo
    }
}
