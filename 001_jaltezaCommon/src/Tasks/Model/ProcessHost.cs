namespace jalteza.Common.Tasks.Model
{
    public enum ProcessHost
    {
        Unknown,

        /// <summary>
        /// No host set; the same as <see cref="Unknown"/>.
        /// </summary>
        None = Unknown,

        /// <summary>
        /// Single-letter codes are what the database stores.
        /// </summary>
        [DatabaseValue("A")]
        AppServer,

        [DatabaseValue("S")]
        TaskService
    }
}
