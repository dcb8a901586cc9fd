namespace TellaRa.Models.ComeGo.AddSleepIntervals
{
    /// <summary>
    /// Creates one sleep interval with the same start and end for each listed child.
    /// </summary>
    public class AddSleepIntervalsRequestModel
    {
        /// <summary>
        /// Gets or sets the child ids.
        /// </summary>
        /// <value>
        /// The child ids.
        /// </value>
        public long[] ChildIds { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        /// <value>
        /// The start.
        /// </value>
        public string Start { get; set; }

        /// <summary>
        /// Gets or sets the end.
        /// </summary>
        /// <value>
        /// The end.
        /// </value>
        public string End { get; set; }
    }

    /// <summary>
    /// Applies one start and end to every listed sleep interval.
    /// </summary>
    public class UpdateSleepIntervals
    {
        /// <summary>
        /// Gets or sets the sleep interval identifier.
        /// </summary>
        /// <value>
        /// The sleep interval identifier.
        /// </value>
        public long[] SleepIntervalIds { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        /// <value>
        /// The start.
        /// </value>
        public string Start { get; set; }

        /// <summary>
        /// Gets or sets the end.
        /// </summary>
        /// <value>
        /// The end.
        /// </value>
        public string End { get; set; }
    }
}
