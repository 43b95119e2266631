// Stand-in for SelreFen.SensorLib.SearchCondition of the SelreFen framework: the filter of a
// sensor-library search.
namespace SelreFen.SensorLib
{
    /// <summary>
    /// Which library entries a search returns.
    /// </summary>
    public class SearchCondition
    {
        /// <summary>
        /// True returns every entry and ignores the other members.
        /// </summary>
        public bool SearchAll { get; set; }

        /// <summary>
        /// True keeps only entries whose read-only flag equals IsReadOnly.
        /// </summary>
        public bool IsReadOnlyEnable { get; set; }

        /// <summary>
        /// The read-only flag wanted when IsReadOnlyEnable.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Text the name or serial number must contain (case ignored); empty matches all.
        /// </summary>
        public string SensorString { get; set; }
    }
}
