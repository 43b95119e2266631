namespace BRILERO
{
    /// <summary>
    /// State of the running program that remote commands set.
    /// </summary>
    public class SystemData
    {
        /// <summary>
        /// Whether an interrupted update is to be run again; cleared when a new update starts.
        /// </summary>
        public bool IsrepeatUpdate { get; set; }
    }
}
