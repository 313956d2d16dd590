/*
 * Kinds of log entry, numbered implicitly from zero in declaration order.
 */
namespace jalteza.Common.Events
{
    public enum EntryType
    {
        Error,
        Hint,
        Event,
        Debug
        
    }
}
