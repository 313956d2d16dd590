namespace jalteza.Common.Statistics.Model
{
    /// <summary>
    /// One row of process statistics: a task step with up to six keys and its counts.
    /// </summary>
    public class ProcessStatisticsRow
    {
        public string Task { get; set; }

        public string Step { get; set; }

        public string Key1 { get; set; }

        public string Key2 { get; set; }

        public string Key3 { get; set; }

        public string Key4 { get; set; }

        public string Key5 { get; set; }

        public string Key6 { get; set; }

        /// <summary>
        /// Items processed.
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// Items processed successfully.
        /// </summary>
        public int Success { get; set; }
    }
}
