/*
 * Lists the outcomes of a postprocessing step; None is the zero default.
 */
namespace jalteza.Common.Job
{
    public enum PostprocessingStatus
    {
        None,
        Success,
        Warning,
        Error,
        NothingToDo
    }
}
