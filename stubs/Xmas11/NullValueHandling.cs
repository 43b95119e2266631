// Stand-in for Xmas11.Json.NullValueHandling (values as Newtonsoft.Json's).
namespace Xmas11.Json
{
    /// <summary>
    /// How null values are handled.
    /// </summary>
    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1
    }
}
