// Stand-in for Xmas11.Json.JsonConvert, which mirrors Newtonsoft.Json: it forwards to Newtonsoft.Json.
namespace Xmas11.Json
{
    /// <summary>
    /// JSON conversion.
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Reads a T from JSON text with the settings.
        /// </summary>
        public static T DeserializeObject<T>(string value, JsonSerializerSettings settings)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value, new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = (Newtonsoft.Json.NullValueHandling)settings.NullValueHandling,
                TypeNameHandling = (Newtonsoft.Json.TypeNameHandling)settings.TypeNameHandling
            });
        }
    }
}
