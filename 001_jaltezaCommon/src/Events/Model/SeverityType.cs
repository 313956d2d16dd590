/*
 * Data issue severities; each value except Undefined has a DatabaseValue attribute whose text
 * equals its member name.
 */
namespace jalteza.Common.Events.Model
{
    /// <summary>
    /// Schweregrad eines Datenproblems
    /// </summary>
    public enum SeverityType
    {
        Undefined = 0,

        [DatabaseValue("Hint")]
        Hint = 1,

        [DatabaseValue("Warning")]
        Warning = 2,

        [DatabaseValue("Error")]
        Error = 3,
    }
}
