// Stand-in for Xmas11.Json.JsonSerializerSettings (mirrors Newtonsoft.Json's).
namespace Xmas11.Json
{
    /// <summary>
    /// Options of a JSON conversion.
    /// </summary>
    public class JsonSerializerSettings
    {
        /// <summary>
        /// How null values are handled.
        /// </summary>
        public NullValueHandling NullValueHandling { get; set; }

        /// <summary>
        /// Whether type names in the text choose the types created.
        /// </summary>
        public TypeNameHandling TypeNameHandling { get; set; }
    }
}
