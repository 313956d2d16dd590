namespace jalteza.Common.Tasks.Model
{
    public enum ProcessHost
    {
        Unknown,

        /// <summary>
        /// Single-letter codes are what the database stores.
        /// </summary>
        [DatabaseValue("A")]
        AppServer,

        [DatabaseValue("S")]
        TaskService
    }
}
