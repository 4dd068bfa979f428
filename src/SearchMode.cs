namespace VelnoLin.Fundamentals.UI.Controls
{
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Chooses between running a search at once and after an elapsed time.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// Search invoked instantly.
        /// </summary>
        Instant,

        /// <summary>
        /// Search invoked after elapsed time.
        /// </summary>
        Delayed,
    }
}
